/*
 * Declares the callback that passes the name of the focused server.
 */
#region Using Directives
#endregion

namespace Quest.JobManagement.UI
{
    public delegate void FocusedServerHandler(object sender, string sServerName);
}
