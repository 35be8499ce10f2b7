/*
 * A private date navigator is bound to the shared details' scheduler at construction, so DateTime
 * reads and moves that scheduler's date. GetAppointments needs Server to be set first, because it
 * reads Server.Name. It rebuilds the shared storage before it filters.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraScheduler;

namespace Quest.JobManagement.UI.Console
{
    /// <summary>
    /// Reloads a server's appointments into the shared scheduler details and keeps only that
    /// server's with label 0 or 6.
    /// </summary>
    public class SchedulerHelper : ISchedulerHelper
    {
        /// <summary>
        /// Created here and used only to link to the scheduler in Init and to back DateTime.
        /// </summary>
        private DevExpress.XtraScheduler.DateNavigator m_calendar = new DevExpress.XtraScheduler.DateNavigator();
        private IServer m_Server = null;
        private SchedulerDetails m_schedulerDetails = null;
        /// <summary>
        /// Reused on every call: GetAppointments clears this same list, refills it and returns it,
        /// so an earlier result is overwritten.
        /// </summary>
        private System.Collections.Generic.List<IJMAppointment> m_apps = new List<IJMAppointment>();

        public SchedulerHelper(SchedulerDetails sd)
        {
            m_schedulerDetails = sd;

            Init();
        }

        #region ISchedulerHelper Members

        public IServer Server 
        {
            get {
                return m_Server;
            }
            set
            {
                m_Server = value;
            }
        }

        public DateTime DateTime
        {
            get {
                return m_calendar.DateTime;
            }

            set {
                m_calendar.DateTime = value;
            }
        }

        public IList<IJMAppointment> GetAppointments()
        {
            m_apps.Clear();

            // Placing the clear and the re-add between BeginUpdate and EndUpdate lets the storage
            // apply both as one update.
            m_schedulerDetails.Storage.BeginUpdate();
            m_schedulerDetails.ClearAppointmentsForServer(m_Server);
            m_schedulerDetails.AddAppointmentsForServer(m_Server);
            m_schedulerDetails.Storage.EndUpdate();

            foreach (Appointment app in m_schedulerDetails.Appointments)
            {
                // Only this server's appointments with these two label ids are kept.
                if((app.LabelId == 0 || app.LabelId == 6) && app.Location == m_Server.Name)
                    m_apps.Add(new JMAppointment(app));
            }

            return m_apps;
        }

        #endregion

        private void Init()
        {
            m_calendar.SchedulerControl = m_schedulerDetails.Scheduler;
            // Turns off the shared details' warnings once, at construction; nothing here turns
            // them back on.
            m_schedulerDetails.IsShowWarning = false;
        }
    }
}
