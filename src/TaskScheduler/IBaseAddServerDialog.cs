/*
 * Contract for a modal add-server dialog. It holds a server name that can be locked, either the
 * current credentials or a login, password and domain, and whether to save the password. Text,
 * DialogResult and both ShowDialog overloads match Form members, so a Form subclass can fulfil
 * them.
 */
namespace Quest.JobManagement.UI.TaskScheduler
{
    using System.Windows.Forms;

	public interface IBaseAddServerDialog
	{
        string ServerName
        {
            get;
            set;
        }

        bool IsReadOnlyServerName
        {
            get;
            set;
        }

        bool IsCurrentCredential
        {
            get;
            set;
        }

        bool IsSavePassword
        {
            get;
            set;
        }

        string Login
        {
            get;
            set;
        }

        string Password
        {
            get;
            set;
        }

        string Domain
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }

        DialogResult DialogResult
        {
            get;
        }

        DialogResult ShowDialog();

        DialogResult ShowDialog( IWin32Window owner );
	}
}
