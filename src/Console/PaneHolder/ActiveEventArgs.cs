using System;

namespace Quest.JobManagement.UI.Console.PaneHolder
{
    /// <summary>
    /// Raised by a pane that the user entered or clicked; Active tells that it asks to be the
    /// active one.
    /// </summary>
    public class ActiveEventArgs : EventArgs
    {
        public ActiveEventArgs(bool active)
        {
            Active = active;
        }

        public bool Active { get; private set; }
    }
}
