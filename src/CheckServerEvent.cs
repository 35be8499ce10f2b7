/*
 * Declares the callback signature for check-server events, which carry CheckServerEventArgs.
 */
namespace Quest.JobManagement.UI
{
    public delegate void CheckServerHandle(object sender, CheckServerEventArgs e);
}
