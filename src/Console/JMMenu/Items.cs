using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraBars;

namespace Quest.JobManagement.UI.Console.JMMenu
{
    /// <summary>
    /// The items of a popup menu: its links at creation wrapped as standard (non-custom) items,
    /// then the items added through Add, which are appended to the menu.
    /// </summary>
    public class Items : IItems
    {
        private readonly PopupMenu m_menu;
        private readonly List<Item> m_items = new List<Item>();
        // A separator was added: the next added item starts a group.
        private bool m_beginGroup;

        public Items(PopupMenu menu, Menu parent)
        {
            m_menu = menu;
            foreach (BarItemLink link in menu.ItemLinks)
            {
                m_items.Add(new Menu.MenuItem(link.Item, parent, ""));
            }
        }

        /// <summary>
        /// Gives the standard item that wraps tsItem its key; an item not in the menu is skipped.
        /// </summary>
        public void SetKey(BarItem tsItem, string key)
        {
            foreach (Item it in m_items)
            {
                if (it.ToolStripItem == tsItem)
                {
                    ((IWork)it).key = key;
                }
            }
        }

        public void Add(IItem item)
        {
            Item it = (Item)item;
            m_items.Add(it);
            if (it is ISeparItem)
            {
                m_beginGroup = true;
                return;
            }
            BarItemLink link = m_menu.AddItem(it.ToolStripItem);
            link.BeginGroup = m_beginGroup;
            m_beginGroup = false;
        }

        public IEnumerator<IItem> GetEnumerator()
        {
            foreach (Item it in m_items)
            {
                yield return it;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
