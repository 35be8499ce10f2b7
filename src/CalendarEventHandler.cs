/*
 * Declares a calendar-event callback that takes the sender and plain EventArgs.
 */
namespace Quest.JobManagement.UI
{
	using System;

    public delegate void CalendarEventHandler ( object sender, EventArgs args );
}
