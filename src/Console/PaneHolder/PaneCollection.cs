/*
 * Typed list of Pane objects that keeps at most one pane activated. Add subscribes the collection
 * to each pane's ActiveChanged event, and Remove unsubscribes it. Whenever any member raises the
 * event, the sender is marked Activated and every other member is marked not activated.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace Quest.JobManagement.UI.Console.PaneHolder
{
    public class PaneCollection : CollectionBase
    {
        private PaneCtrl m_paneHolder;

        internal PaneCollection(PaneCtrl paneHolder)
        {
            m_paneHolder = paneHolder;
        }

        public Pane this[int Index]
        {
            get { return (Pane)List[Index]; }
        }

        public bool Contains(Pane pane)
        {
            return List.Contains(pane);
        }

        public int Add(Pane pane)
        {
            pane.ActiveChanged += new ActiveEventHandler(pane_ActiveChanged);
            int index = List.Add(pane);
            
            return index;
        }

        public void Remove(Pane pane)
        {
            // A freshly built delegate detaches the handler, because delegate equality compares
            // target and method, not instance identity.
            pane.ActiveChanged -= new ActiveEventHandler(pane_ActiveChanged);
            List.Remove(pane);


        }

        private void pane_ActiveChanged(object sender, ActiveEventArgs e)
        {
            // The sender is set to true whatever the event args say, so any ActiveChanged makes
            // the sender the single active pane.
            foreach (Pane tmpPane in List)
            {
                if (tmpPane != sender)
                    tmpPane.Activated = false;
                else
                    tmpPane.Activated = true;
            }

        }
    }

}
