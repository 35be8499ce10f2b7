/*
 * Identifies plugin pages: scheduler, all jobs, report, or none.
 */
namespace Quest.JobManagement.UI
{
	public enum PluginPage
	{
		Scheduler = 0,
		AllJobs = 1,
		Report = 2,
		NoPage = 3
	}
}
