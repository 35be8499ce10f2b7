/*
 * Builds a 32-by-16 pad of two glyph buttons and turns each button's click into a Click event
 * carrying the zoom direction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// Two small buttons, zoom in and zoom out, that raise Click with the direction pressed.
    /// </summary>
    public class Zoomer : UserControl
    {
        public enum Direction
        {
            In,
            Out
        }

        public class ClickArgs : EventArgs
        {
            public ClickArgs(Direction buttonType)
            {
                ButtonType = buttonType;
            }

            public Direction ButtonType { get; private set; }
        }

        public delegate void ClickHandler(object sender, ClickArgs args);

        /// <summary>
        /// Hides the inherited Control.Click, so handlers attached through a Control reference
        /// don't get these events.
        /// </summary>
        public new event ClickHandler Click;

        public Zoomer()
        {
            Size = new Size(32, 16);
            // Navigator.AddButton stores the Direction in Tag; cells (0,0) and (1,0) of its
            // 16-pixel grid fill the control exactly.
            Navigator.AddButton(this, "+", Direction.In, 0, 0, OnButtonClick);
            Navigator.AddButton(this, "\u2212", Direction.Out, 1, 0, OnButtonClick);
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, new ClickArgs((Direction)((Button)sender).Tag));
            }
        }
    }
}
