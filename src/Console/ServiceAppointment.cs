using System.Collections.Generic;
using DevExpress.XtraScheduler;

namespace Quest.JobManagement.UI.Console
{
    /// <summary>
    /// One calendar placeholder that stands for the runs of several jobs and histories in one slot.
    /// </summary>
    public class ServiceAppointment
    {
        private readonly IJobCol m_jobs = new JobCol();
        private readonly IJobHistoryCol m_histories = new JobHistoryCol();

        public Appointment App { get; set; }

        public IJobCol Jobs
        {
            get { return m_jobs; }
        }

        public IJobHistoryCol Histories
        {
            get { return m_histories; }
        }
    }

    public class ServiceAppCol : List<ServiceAppointment>
    {
    }
}
