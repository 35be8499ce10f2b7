// Stand-in for the DevExpress WinForms controls, which no package registry serves: the popup menu
// that Quest.JobManagement.UI calls, written from those callers, shown as a plain ContextMenuStrip.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    /// <summary>An item's place in a menu.</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }

        /// <summary>Shows a separator before the item.</summary>
        public bool BeginGroup { get; set; }
    }

    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        public BarItemLink Add(BarItem item)
        {
            BarItemLink link = new BarItemLink(item);
            Add(link);
            return link;
        }

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items) Add(item);
        }
    }

    /// <summary>
    /// A context menu of item links. ShowPopup builds a new ContextMenuStrip (kept in
    /// ContextMenuStrip) from the visible links: a separator before a BeginGroup link and for an item
    /// without caption, disabled items greyed; a click on an entry raises the item's ItemClick.
    /// </summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private readonly BarItemLinkCollection m_links = new BarItemLinkCollection();

        public PopupMenu() { }

        public PopupMenu(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public BarItemLinkCollection ItemLinks { get { return m_links; } }

        /// <summary>The menu that the last ShowPopup built.</summary>
        public ContextMenuStrip ContextMenuStrip { get; private set; }

        public BarItemLink AddItem(BarItem item)
        {
            return m_links.Add(item);
        }

        public void BeginInit() { }

        public void EndInit() { }

        public void ShowPopup(Point screenPoint)
        {
            if (ContextMenuStrip != null) ContextMenuStrip.Dispose();
            ContextMenuStrip strip = ContextMenuStrip = new ContextMenuStrip();
            foreach (BarItemLink link in m_links)
            {
                BarItem item = link.Item;
                if (item.Visibility == BarItemVisibility.Never) continue;
                if (item.m_manager == null) item.m_manager = Manager;
                bool separ = item.Caption.Length == 0;
                if ((link.BeginGroup || separ) && strip.Items.Count > 0 && !(strip.Items[strip.Items.Count - 1] is ToolStripSeparator))
                    strip.Items.Add(new ToolStripSeparator());
                if (separ) continue;
                ToolStripMenuItem entry = new ToolStripMenuItem(item.Caption) { Enabled = item.Enabled, Font = item.Font, Tag = link };
                entry.Click += delegate { item.RaiseItemClick(link); };
                strip.Items.Add(entry);
            }
            if (strip.Items.Count > 0 && strip.Items[strip.Items.Count - 1] is ToolStripSeparator) strip.Items.RemoveAt(strip.Items.Count - 1);
            if (strip.Items.Count > 0) strip.Show(screenPoint);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ContextMenuStrip != null) ContextMenuStrip.Dispose();
            base.Dispose(disposing);
        }
    }
}
