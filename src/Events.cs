using System;
using DevExpress.XtraScheduler;
using Quest.JobManagement.UI.Console.JMMenu;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// The appointment that a calendar action concerns and the server it is on.
    /// </summary>
    public class AppEventArgs : EventArgs
    {
        public Appointment App { get; set; }

        public string ServerName { get; set; }
    }

    /// <summary>
    /// Names a job: its server, name and id (both empty when only a server is meant).
    /// </summary>
    public interface IJobEventArgs
    {
        string ServerName { get; }
        string JobName { get; }
        string JobID { get; }
    }

    public class JobEventArgs : EventArgs, IJobEventArgs
    {
        private readonly string m_serverName;
        private readonly string m_jobName;
        private readonly string m_jobID;

        public JobEventArgs(string serverName, string jobName, string jobID)
        {
            m_serverName = serverName;
            m_jobName = jobName;
            m_jobID = jobID;
        }

        public JobEventArgs(IJob job)
            : this(job.Server.Name, job.Name, job.ID)
        {
        }

        public string ServerName
        {
            get { return m_serverName; }
        }

        public string JobName
        {
            get { return m_jobName; }
        }

        public string JobID
        {
            get { return m_jobID; }
        }
    }

    /// <summary>
    /// Lets the host add its own items to the calendar's context menu for the clicked job.
    /// </summary>
    public delegate void JMShowMenu(object sender, IJobEventArgs args, IMenu menu);

    /// <summary>
    /// The host shows its own dialog for the job; true cancels the calendar's default action.
    /// </summary>
    public delegate bool IsShowCustomDialog(object sender, IJobEventArgs args);

    /// <summary>
    /// The host may change the tooltip's text (description) and title (text) for the job.
    /// </summary>
    public delegate void ShowToolTip(object sender, ref string description, ref string text, IJobEventArgs args);

    public delegate void ProgressEventHandler(object sender, ProgressArgs args);

    /// <summary>
    /// A step of a long load: what is being done and how far to move the progress bar.
    /// </summary>
    public class ProgressArgs : EventArgs
    {
        public string Message { get; set; }

        public int PositionIncrement { get; set; }
    }
}
