/*
 * Draws a two-pixel etched separator: a dark line with a light line below it, centred vertically,
 * that never takes focus.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quest.JobManagement.UI.Controls
{
    /// <summary>
    /// A plain etched horizontal line that separates parts of a dialog.
    /// </summary>
    public class Line : Control
    {
        public Line()
        {
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = false;
        }

        protected override Size DefaultSize
        {
            get { return new Size(100, 2); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Centres the pair: with Height 10, y is 4, so the dark line is at 4 and the light at
            // 5.
            int y = (Height - 2) / 2;
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, y, Width - 1, y);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, y + 1, Width - 1, y + 1);
            base.OnPaint(e);
        }
    }
}
