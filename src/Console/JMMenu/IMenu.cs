/*
 * Builds DevExpress bar items for a popup menu and wraps them as menu items that report clicks
 * with job event arguments. A Menu holds either one IJobEventArgs or a list of them, and the
 * constructor decides which. Each MenuItem reads those arguments from its parent Menu when its bar
 * item is clicked. CreateMenuItem gives each new bar item a fresh GUID name and an Id one higher
 * than any Id in the menu's Items. A default item is shown in a bold font, and marking one item
 * default clears bold on the parent's other menu items.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraBars;

namespace Quest.JobManagement.UI.Console.JMMenu
{
    /// <summary>
    /// Signature of the event raised when the menu carries a single arguments object.
    /// </summary>
    public delegate void Click(IMenuItem sender, IJobEventArgs args);

    /// <summary>
    /// Signature of the event raised when the menu carries a list of arguments objects.
    /// </summary>
    public delegate void Click2(IMenuItem sender, IList<IJobEventArgs> listArgs);

    public class Menu : IMenu
    {
        /// <summary>
        /// Built with a back reference to this Menu.
        /// </summary>
        private Items m_Items;
        /// <summary>
        /// Set only by the single-argument constructor; while it is null, OnClick can only raise
        /// Click2.
        /// </summary>
        private IJobEventArgs m_args;
        // Если порлучили IList
        private IList<IJobEventArgs> m_listArgs;

        public Menu(PopupMenu menu, IJobEventArgs args)
        {
            m_Items = new Items(menu, this);
            m_args = args;
        }

        /// <summary>
        /// The int argument is not read; it only gives this overload a signature of its own. m_args
        /// is left null, so items of this menu raise Click2 and never Click.
        /// </summary>
        public Menu(PopupMenu menu, IList<IJobEventArgs> listArgs, int fake)
            : this(menu, null)
        {
            m_listArgs = listArgs;
        }

        #region IMenu Members

        public IItems Items
        {
            get 
            {
                return m_Items;
            }
        }

        public void SetKey(BarItem tsItem, string key)
        {
            m_Items.SetKey(tsItem, key);
        }

        public IMenuItem CreateMenuItem(string key, string text)
        {
            BarItem menuItem = new BarButtonItem();
            menuItem.Caption = text;
            menuItem.Name = Guid.NewGuid().ToString();

            // Search No 1
            int id = 0;
            // Finds the highest Id among existing items: Ids 3 and 7 give the new item 8, and an
            // empty menu gives 1.
            foreach (Item it in m_Items)
            {
                if (it.ToolStripItem.Id > id)
                {
                    id = it.ToolStripItem.Id;
                }
            }

            menuItem.Id = ++id;
            // End of Search No 1

            return new MenuItem(menuItem, this, key, true);
        }

        public ISeparItem CreateSeparItem(string key)
        {
            BarItem menuItem = new BarButtonItem();

            // The separator is a plain BarButtonItem with no caption and no Id set here.
            return new SeparItem(menuItem, key, true);
        }

        #endregion

        
        #region MenuItem

        public class MenuItem : Item, IMenuItem
        {
            private Menu m_parent;

            /// <summary>
            /// Hooking ItemClick routes the bar item's click to OnClick. CreateMenuItem passes true
            /// for IsCustom.
            /// </summary>
            public MenuItem(BarItem menuitem, Menu parent, string key, bool IsCustom)
                : base(menuitem, key, IsCustom)
            {
                m_parent = parent;
                menuitem.ItemClick += m_menuitem_Click;
            }

            public MenuItem(BarItem menuitem, Menu parent, string key)
                : this(menuitem, parent, key, false)
            {
            }

            private void m_menuitem_Click(object sender, ItemClickEventArgs e)
            {
                OnClick();
            }

            /// <summary>
            /// Click takes precedence: when it has handlers and the parent holds a single args
            /// object, Click2 is not raised. Nothing is raised when the matching arguments are
            /// null.
            /// </summary>
            private void OnClick()
            {
                if (Click != null && m_parent.m_args != null)
                {
                    Click(this, m_parent.m_args);
                    return;
                }

                if (Click2 != null && m_parent.m_listArgs != null)
                {
                    Click2(this, m_parent.m_listArgs);
                }
            }

            #region IMenuItem Members

            public string Text
            {
                get
                {
                    return this.ToolStripItem.Caption;
                }
                set
                {
                    this.ToolStripItem.Caption = value;
                }
            }

            public bool IsEnable
            {
                get
                {
                    return this.ToolStripItem.Enabled;
                }
                set
                {
                    this.ToolStripItem.Enabled = value;
                }
            }

            public bool IsDefault
            {
                get
                {
                    // A bold caption font is what marks the default item.
                    return this.ToolStripItem.Font.Bold;
                }
                set
                {
                    if (value)
                    {
                        // Clearing the others first keeps at most one bold item among the parent's
                        // menu items, as long as they are set through this property.
                        DeleteOldDefault();
                    }
                    this.ToolStripItem.Font = new System.Drawing.Font(this.ToolStripItem.Font, value ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
                }
            }

            public event Click Click;

            public event Click2 Click2;
            #endregion

            /// <summary>
            /// Ищет среди своих соседей того, кто 
            /// был отмечен как "default"
            /// </summary>
            private void DeleteOldDefault()
            {
                // Only IMenuItem entries other than this one are changed. Setting them to false
                // does not recurse, because DeleteOldDefault runs only when the value is true.
                foreach (IItem i in m_parent.Items)
                {
                    if (i != this)
                    {
                        IMenuItem mi = i as IMenuItem;
                        if (mi != null && mi.IsDefault)
                        {
                            mi.IsDefault = false;
                        }
                    }
                }
            }

        }

        #endregion
    }
}
