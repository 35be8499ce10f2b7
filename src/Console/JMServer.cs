/*
 * Adapts an IServer to the JMObj item shape. Checked reads and writes the wrapped server's own
 * flag, and Name is computed from the server. The credentials flag starts from the server's
 * authentication mode and can then be changed independently. ServerState is plain per-item state,
 * starting at Details.
 */
using System;
using Quest.JobManagement.UI.Console.PaneHolder;
using Quest.JobManagement.UI.Resources;
using Quest.JobManagement.UI;

namespace Quest.JobManagement.UI.Console
{
    public class JMServer : JMObj
    {
        private IServer m_server;
        private bool m_isNeedSpecifyCredentials;
        private ServerState m_serverState = ServerState.Details;

        public JMServer(IServer server)
        {
            m_server = server;
            // Credentials must be supplied only when the server does not use Windows
            // authentication.
            m_isNeedSpecifyCredentials = !server.IsWinAuthentication;
        }

        public ServerState ServerState
        {
            get { return m_serverState; }
            set { m_serverState = value; }
        }
        public override bool Checked
        {
            get { return m_server.Checked; }
            set { m_server.Checked = value; }
        }

        public override string Name
        {
            // An empty Title falls back to the server name: Title "" and Name "SRV1" gives "SRV1",
            // while Title "Prod" gives "Prod".
            get { return m_server.Title != string.Empty ? m_server.Title : m_server.Name; }
            // Assignments are ignored, because the name is always derived from the wrapped server.
            set { }
        }

        public IServer Server
        {
            get { return m_server; }
        }

        public bool IsNeedSpecifyCredentials
        {
            get { return m_isNeedSpecifyCredentials; }
            set { m_isNeedSpecifyCredentials = value; }
        }
    }
}
