/*
 * Declares the callback signature for activation events, which carry ActiveEventArgs.
 */
namespace Quest.JobManagement.UI.Console.PaneHolder
{
	using Quest.JobManagement.UI.Controls;

    public delegate void ActiveEventHandler( object sender, ActiveEventArgs e );
}
