/*
 * Declares the callback signature for check-folder events, which carry CheckFolderEventArgs.
 */
namespace Quest.JobManagement.UI
{
    public delegate void CheckFolderHandle(object sender, CheckFolderEventArgs e);
}
