// Stand-in for the DevExpress WinForms controls, which no package registry serves: the bar items
// that Quest.JobManagement.UI calls, written from those callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public enum BarStaticItemSize { None, Content, Spring }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }

    /// <summary>A command of a bar or a popup menu; every change repaints the manager's bars.</summary>
    public abstract class BarItem : Component
    {
        private string m_caption = "";
        private Font m_font;
        private BarItemVisibility m_visibility;
        internal BarManager m_manager;

        public int Id { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value ?? ""; Changed(); }
        }

        public BarItemVisibility Visibility
        {
            get { return m_visibility; }
            set { m_visibility = value; Changed(); }
        }

        /// <summary>The item's font; by default the font of the manager's form.</summary>
        public Font Font
        {
            get { return m_font ?? (m_manager != null && m_manager.Form != null ? m_manager.Form.Font : Control.DefaultFont); }
            set { m_font = value; Changed(); }
        }

        public event ItemClickEventHandler ItemClick;

        internal void RaiseItemClick(BarItemLink link)
        {
            if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this, link));
        }

        protected void Changed()
        {
            if (m_manager != null) m_manager.UpdateDockControls();
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>A text item; the status bar paints its caption in OwnFont when UseOwnFont is set.</summary>
    public class BarStaticItem : BarItem
    {
        private Font m_ownFont;

        public BarStaticItemSize AutoSize { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public bool UseOwnFont { get; set; }

        public Font OwnFont
        {
            get { return m_ownFont ?? Font; }
            set { m_ownFont = value; Changed(); }
        }

        internal Font PaintFont { get { return UseOwnFont ? OwnFont : Font; } }
    }
}
