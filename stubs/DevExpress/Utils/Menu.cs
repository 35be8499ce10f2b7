// Stand-in for the DevExpress WinForms controls, which no package registry serves: the menu base
// types that the stand-in scheduler's popup menu derives from, written from Quest.JobManagement.UI's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem(string caption)
        {
            Caption = caption;
            Enabled = true;
            Visible = true;
        }

        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public bool BeginGroup { get; set; }

        public event EventHandler Click;

        public void PerformClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }
    }

    public class DXMenuItemCollection : List<DXMenuItem>
    {
    }

    /// <summary>A menu item that holds items; shown as a sub menu.</summary>
    public class DXSubMenuItem : DXMenuItem
    {
        private readonly DXMenuItemCollection m_items = new DXMenuItemCollection();

        public DXSubMenuItem() : base("") { }

        public DXMenuItemCollection Items { get { return m_items; } }
    }

    /// <summary>A context menu; ShowPopup shows its visible items as a ContextMenuStrip.</summary>
    public class DXPopupMenu : DXSubMenuItem
    {
        public ContextMenuStrip ShowPopup(Control control, Point location)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            fill(strip.Items, Items);
            strip.Show(control, location);
            return strip;
        }

        private static void fill(ToolStripItemCollection target, DXMenuItemCollection items)
        {
            foreach (DXMenuItem item in items)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                ToolStripMenuItem mi = new ToolStripMenuItem(item.Caption);
                mi.Enabled = item.Enabled;
                DXSubMenuItem sub = item as DXSubMenuItem;
                if (sub != null) fill(mi.DropDownItems, sub.Items);
                else mi.Click += delegate { item.PerformClick(); };
                target.Add(mi);
            }
        }
    }
}
