/*
 * Pairs a DevExpress BarItem with a string key and a flag telling whether the menu factory created
 * it, and reports whether the bar item is visible.
 */
using System;
using DevExpress.XtraBars;

namespace Quest.JobManagement.UI.Console.JMMenu
{
    /// <summary>
    /// Элемент меню, который используется в фабрике меню 
    /// </summary>
    public class Item : IItem, IWork
    {
        private BarItem m_item;

        /// <summary>
        /// Fixed at construction; Menu passes true for the items it creates.
        /// </summary>
        private bool m_IsCustom;

        private string m_key = "";

        public Item(BarItem item, string key, bool IsCustom)
        {
            this.m_item = item;
            this.m_key = key;
            this.m_IsCustom = IsCustom;
        }

        /// <summary>
        /// The two-argument form marks the item as not custom.
        /// </summary>
        public Item(BarItem item, string key) : this(item, key, false)
        {

        }

        #region IWork Members

        public string key
        {
            get
            {
                return this.m_key;
            }
            set
            {
                this.m_key = value;
            }
        }

        #endregion

        #region IItem Members

        public bool IsCustom
        {
            get 
            {
                return this.m_IsCustom;
            }
        }


        /// <summary>
        /// Only Never counts as hidden; every other BarItemVisibility value returns true.
        /// </summary>
        public bool IsVisible
        {
            get 
            {
                if (this.m_item.Visibility != BarItemVisibility.Never)
                {
                    return true;
                }
                return false;
            }
        }

        public BarItem ToolStripItem
        {
            get
            {
                return m_item;
            }
        }
        #endregion
    }
}
