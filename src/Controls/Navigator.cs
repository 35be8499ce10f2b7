using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// Small day-view navigation pad: a day back or forward, refresh, and scrolling up or down;
    /// each button raises Click with the button pressed.
    /// </summary>
    public class Navigator : UserControl
    {
        public enum Buttons
        {
            Left,
            Right,
            Refresh,
            Top,
            Bottom
        }

        public class ClickArgs : EventArgs
        {
            public ClickArgs(Buttons buttonType)
            {
                ButtonType = buttonType;
            }

            public Buttons ButtonType { get; private set; }
        }

        public delegate void ClickHandler(object sender, ClickArgs args);

        public new event ClickHandler Click;

        private const int ButtonSize = 16;

        public Navigator()
        {
            Size = new Size(3 * ButtonSize, 3 * ButtonSize);
            AddButton(this, "\u25B2", Buttons.Top, 1, 0, OnButtonClick);
            AddButton(this, "\u25C0", Buttons.Left, 0, 1, OnButtonClick);
            AddButton(this, "\u27F3", Buttons.Refresh, 1, 1, OnButtonClick);
            AddButton(this, "\u25B6", Buttons.Right, 2, 1, OnButtonClick);
            AddButton(this, "\u25BC", Buttons.Bottom, 1, 2, OnButtonClick);
        }

        /// <summary>
        /// Adds a small square button at cell (col, row) of a 16-pixel grid, its value in Tag.
        /// </summary>
        internal static Button AddButton(Control owner, string text, object value, int col, int row, EventHandler click)
        {
            // The glyph is painted over the button: a button this small leaves its own text no room.
            Button b = new Button();
            b.AccessibleName = text;
            b.Tag = value;
            b.Font = new Font(FontFamily.GenericSansSerif, 6.5f);
            b.TabStop = false;
            b.Bounds = new Rectangle(col * ButtonSize, row * ButtonSize, ButtonSize, ButtonSize);
            b.Click += click;
            b.Paint += delegate(object sender, PaintEventArgs e)
            {
                TextRenderer.DrawText(e.Graphics, b.AccessibleName, b.Font, b.ClientRectangle, b.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            };
            owner.Controls.Add(b);
            return b;
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click(this, new ClickArgs((Buttons)((Button)sender).Tag));
            }
        }
    }
}
