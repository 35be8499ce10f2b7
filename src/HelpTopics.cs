/*
 * Enumerates help topics for job options and the job-management views.
 */
namespace Quest.JobManagement.UI
{
	public enum HelpTopics
	{
		Job_Options,
		Manage_Jobs_List_Tab,
		Manage_Jobs_Calendar,
		Manage_Jobs_Calendar_Tab,
		Manage_Jobs_Tasks
	}
}
