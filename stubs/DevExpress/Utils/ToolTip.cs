// Stand-in for the DevExpress WinForms controls, which no package registry serves: the tooltip
// controller that Quest.JobManagement.UI and the stand-in scheduler call, shown as a plain ToolTip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public delegate void ToolTipControllerBeforeShowEventHandler(object sender, ToolTipControllerShowEventArgs e);

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        /// <summary>The object under the pointer, such as an appointment's view info.</summary>
        public object SelectedObject { get; set; }
        public string Title { get; set; }
        public string ToolTip { get; set; }
    }

    /// <summary>Shows hints: BeforeShow may set the title and text, which then show in a ToolTip.</summary>
    public class ToolTipController : Component
    {
        private ToolTip m_tip;
        private Control m_control;

        public ToolTipController() { }

        public ToolTipController(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public event ToolTipControllerBeforeShowEventHandler BeforeShow;

        /// <summary>Raises BeforeShow, then shows args' Title and ToolTip beside location (client coordinates of control).</summary>
        public void ShowHint(ToolTipControllerShowEventArgs args, Control control, Point location)
        {
            if (BeforeShow != null) BeforeShow(this, args);
            HideHint();
            if (string.IsNullOrEmpty(args.Title) && string.IsNullOrEmpty(args.ToolTip)) return;
            if (m_tip == null) m_tip = new ToolTip();
            m_tip.ToolTipTitle = args.Title ?? "";
            m_control = control;
            m_tip.Show(string.IsNullOrEmpty(args.ToolTip) ? " " : args.ToolTip, control, location.X + 12, location.Y + 18);
        }

        public void HideHint()
        {
            if (m_tip != null && m_control != null) m_tip.Hide(m_control);
            m_control = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_tip != null) m_tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
