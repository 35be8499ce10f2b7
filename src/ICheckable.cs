/*
 * Event arguments for a change in checked state: CheckServerEventArgs carries one JMServer, and
 * CheckFolderEventArgs carries a JMServerCol of servers. Both keep the new state in IsChecked.
 * Every property has a setter, so handlers can replace the server or collection and the flag.
 */
using System;
using Quest.JobManagement.UI.Resources;

namespace Quest.JobManagement.UI
{
    public class CheckServerEventArgs : EventArgs
    {
        private Console.JMServer m_server;
        private bool m_isChecked;

        public CheckServerEventArgs(Console.JMServer server, bool isChecked)
        {
            m_server = server;
            m_isChecked = isChecked;
        }

        public Console.JMServer Server
        {
            get { return m_server; }
            set { m_server = value; }
        }

        public bool IsChecked
        {
            get { return m_isChecked; }
            set { m_isChecked = value; }
        }
    }

    public class CheckFolderEventArgs : EventArgs
    {
        private Console.JMServerCol m_servers;
        private bool m_isChecked;

        public CheckFolderEventArgs(Console.JMServerCol servers, bool isChecked)
        {
            m_servers = servers;
            m_isChecked = isChecked;
        }

        public Console.JMServerCol Servers
        {
            get { return m_servers; }
            set { m_servers = value; }
        }

        public bool IsChecked
        {
            get { return m_isChecked; }
            set { m_isChecked = value; }
        }
    }
}
