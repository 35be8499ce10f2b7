using System.Windows.Forms;

namespace Quest.JobManagement.UI.Console.PaneHolder
{
    /// <summary>
    /// Holds panes, of which one at a time is active. A pane put in Controls joins Panes, and
    /// leaves it when taken out.
    /// </summary>
    public class PaneCtrl : UserControl
    {
        private readonly PaneCollection m_panes;

        public PaneCtrl()
        {
            m_panes = new PaneCollection(this);
        }

        public PaneCollection Panes
        {
            get { return m_panes; }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            Pane pane = e.Control as Pane;
            if (pane != null && !m_panes.Contains(pane))
            {
                m_panes.Add(pane);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            Pane pane = e.Control as Pane;
            if (pane != null && m_panes.Contains(pane))
            {
                m_panes.Remove(pane);
            }
        }
    }
}
