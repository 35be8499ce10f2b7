/*
 * Marks an Item as a separator through ISeparItem and adds no state or behavior of its own.
 */
using System;
using DevExpress.XtraBars;

namespace Quest.JobManagement.UI.Console.JMMenu
{
    public class SeparItem : Item, ISeparItem
    {
        public SeparItem(BarItem separ, string key, bool IsCustom) :
            base(separ, key, IsCustom)
        {
        }

        public SeparItem(BarItem separ, string key)
            : this(separ, key, false)
        {
        }
    }
}
