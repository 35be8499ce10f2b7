// Stand-in for the DevExpress WinForms controls, which no package registry serves: the bar manager,
// its bars and dock controls as Quest.JobManagement.UI calls them, written from those callers, with
// plain painting (a visible bar is a row of its manager's static item captions on its dock control).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    [Flags]
    public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }

    /// <summary>A collection that tells its owner of each item added.</summary>
    public class BarList<T> : Collection<T>
    {
        private readonly Action<T> m_added;

        internal BarList(Action<T> added)
        {
            m_added = added;
        }

        public void AddRange(T[] items)
        {
            foreach (T item in items) Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            m_added(item);
        }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class Bar
    {
        private readonly BarOptions m_options = new BarOptions();
        private BarDockStyle m_dockStyle = BarDockStyle.Top;
        private bool m_visible = true;
        internal BarManager m_manager;

        public string BarName { get; set; }
        public string Text { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public Size FloatSize { get; set; }
        public BarOptions OptionsBar { get { return m_options; } }

        public BarDockStyle DockStyle
        {
            get { return m_dockStyle; }
            set { m_dockStyle = value; Update(); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; Update(); }
        }

        private void Update()
        {
            if (m_manager != null) m_manager.UpdateDockControls();
        }
    }

    /// <summary>
    /// Holds the bars and items of a form. The dock controls dock on the form's top, bottom, left
    /// and right in the order they are added; each is as high (wide) as the visible bars docked there.
    /// </summary>
    public class BarManager : Component, ISupportInitialize
    {
        private readonly BarList<Bar> m_bars;
        private readonly BarList<BarItem> m_items;
        private readonly BarList<BarDockControl> m_dockControls;
        private static readonly DockStyle[] s_places = { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right };
        private Control m_form;
        private bool m_initializing;

        public BarManager()
        {
            m_bars = new BarList<Bar>(b => { b.m_manager = this; UpdateDockControls(); });
            m_items = new BarList<BarItem>(i => { i.m_manager = this; UpdateDockControls(); });
            m_dockControls = new BarList<BarDockControl>(AddDockControl);
        }

        public BarManager(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public BarList<Bar> Bars { get { return m_bars; } }
        public BarList<BarItem> Items { get { return m_items; } }
        public BarList<BarDockControl> DockControls { get { return m_dockControls; } }
        public int MaxItemId { get; set; }
        public Bar StatusBar { get; set; }

        public Control Form
        {
            get { return m_form; }
            set { m_form = value; UpdateDockControls(); }
        }

        public void BeginInit()
        {
            m_initializing = true;
        }

        public void EndInit()
        {
            m_initializing = false;
            UpdateDockControls();
        }

        private void AddDockControl(BarDockControl control)
        {
            int place = m_dockControls.IndexOf(control);
            control.m_manager = this;
            control.Dock = place < s_places.Length ? s_places[place] : DockStyle.None;
            UpdateDockControls();
        }

        internal List<Bar> BarsAt(DockStyle dock)
        {
            List<Bar> bars = new List<Bar>();
            foreach (Bar bar in m_bars)
            {
                // Dock styles are matched by name, so a Standalone bar matches no dock control
                // here and is never painted, whereas DevExpress shows such a bar in a standalone
                // dock control.
                if (bar.Visible && bar.DockStyle.ToString() == dock.ToString()) bars.Add(bar);
            }
            return bars;
        }

        internal IEnumerable<BarStaticItem> StaticItems()
        {
            foreach (BarItem item in m_items)
            {
                BarStaticItem si = item as BarStaticItem;
                if (si != null) yield return si;
            }
        }

        internal int RowHeight()
        {
            int h = Control.DefaultFont.Height;
            foreach (BarStaticItem item in StaticItems()) h = Math.Max(h, item.PaintFont.Height);
            return h + 8;
        }

        internal void UpdateDockControls()
        {
            if (m_initializing) return;
            int row = RowHeight();
            foreach (BarDockControl dc in m_dockControls)
            {
                // Each visible bar docked on this side takes one row of the shared RowHeight, so
                // two bars make the strip twice as high (or wide). In DevExpress a bar's size
                // follows its own links rather than one height shared by the manager.
                int size = BarsAt(dc.Dock).Count * row;
                if (dc.Dock == DockStyle.Top || dc.Dock == DockStyle.Bottom) dc.Height = size;
                else dc.Width = size;
                dc.Visible = size > 0;
                dc.Invalidate();
            }
        }

        /// <summary>Paints a bar's row: its static items left to right, Spring ones sharing the free width.</summary>
        internal void PaintBar(Graphics g, Rectangle r)
        {
            ControlPaint.DrawBorder3D(g, r, Border3DStyle.SunkenOuter);
            List<BarStaticItem> items = new List<BarStaticItem>(StaticItems());
            int[] widths = new int[items.Count];
            int free = r.Width - 4, springs = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].AutoSize == BarStaticItemSize.Spring) springs++;
                else free -= widths[i] = TextRenderer.MeasureText(g, items[i].Caption, items[i].PaintFont).Width + 8;
            }
            int x = r.X + 2;
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            {
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                for (int i = 0; i < items.Count; i++)
                {
                    int w = items[i].AutoSize == BarStaticItemSize.Spring ? Math.Max(0, free / springs) : widths[i];
                    sf.Alignment = items[i].TextAlignment;
                    g.DrawString(items[i].Caption, items[i].PaintFont, SystemBrushes.ControlText, new RectangleF(x + 2, r.Y, w - 4, r.Height), sf);
                    x += w;
                }
            }
        }
    }

    /// <summary>The strip on one side of the form in which the manager's bars docked there are painted.</summary>
    public class BarDockControl : Control
    {
        internal BarManager m_manager;

        public BarDockControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            Size = Size.Empty;
            Visible = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_manager == null) return;
            int row = m_manager.RowHeight(), n = 0;
            bool across = Dock == DockStyle.Top || Dock == DockStyle.Bottom;
            foreach (Bar bar in m_manager.BarsAt(Dock))
            {
                // The bar is not passed to PaintBar, so every visible bar on this side paints the
                // same row of the manager's static items. DevExpress instead paints each bar's own
                // item links, buttons included.
                m_manager.PaintBar(e.Graphics, across ? new Rectangle(0, n * row, Width, row) : new Rectangle(n * row, 0, row, Height));
                n++;
            }
        }
    }
}
