/*
 * Contract for a menu entry that has a write-only key and the bar item it shows.
 */
using System;
using System.Windows.Forms;

namespace Quest.JobManagement.UI.Console.JMMenu
{
    interface IWork
    {
        string key
        {
            set;
        }

        DevExpress.XtraBars.BarItem ToolStripItem
        {
            get;
        }
    }
}
