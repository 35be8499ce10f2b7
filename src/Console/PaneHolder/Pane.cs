/*
 * A bordered panel that asks to become active when entered or clicked, drawing a thicker
 * highlight-colored border while Activated is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.JobManagement.UI.Console.PaneHolder
{
    /// <summary>
    /// A panel of a PaneCtrl. Entering or clicking it raises ActiveChanged; the active pane has
    /// a highlighted border.
    /// </summary>
    public class Pane : Panel
    {
        private bool m_activated;

        public Pane()
        {
            // Keeps child controls clear of the border.
            Padding = new Padding(2);
            // Repaints the whole pane on resize so the border follows the new size.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public event ActiveEventHandler ActiveChanged;

        public bool Activated
        {
            get { return m_activated; }
            set
            {
                // Repaints only on a real change.
                if (m_activated == value) return;
                m_activated = value;
                Invalidate();
            }
        }

        protected virtual void OnActiveChanged()
        {
            if (ActiveChanged != null)
            {
                // The event always carries true; the pane never sets Activated itself.
                ActiveChanged(this, new ActiveEventArgs(true));
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            OnActiveChanged();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            OnActiveChanged();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            // DrawRectangle draws one pixel past width and height, so shrinking keeps the right
            // and bottom edges inside the client area.
            r.Width--;
            r.Height--;
            using (Pen pen = new Pen(m_activated ? SystemColors.Highlight : SystemColors.ControlDark, m_activated ? 2 : 1))
            {
                e.Graphics.DrawRectangle(pen, r);
            }
        }
    }
}
