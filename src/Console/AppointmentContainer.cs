/*
 * Wraps either a schedule or a job execution together with a scheduler storage, a check state and
 * a list of run durations. The constructor that is used decides which of Schedule and JobExecute
 * is set, and the other stays null. AverageDuration is computed on each read from the durations
 * gathered so far, and AddDuration extends that list.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Windows.Forms;
#endregion

namespace Quest.JobManagement.UI.Console
{
    public class AppointmentContainer
    {
        private ISchedule m_schedule = null;
        private DevExpress.XtraScheduler.SchedulerStorage m_storage = null;
        /// <summary>
        /// Starts empty for the schedule constructor, so AverageDuration reads zero until
        /// AddDuration is called.
        /// </summary>
        private List<TimeSpan> m_durations = new List<TimeSpan>();
        private IJobExecute m_jobExecute = null;
        private CheckState m_state;

        public AppointmentContainer(ISchedule schedule, DevExpress.XtraScheduler.SchedulerStorage storage)
        {
            m_schedule = schedule;
            m_storage = storage;
        }

        public AppointmentContainer(IJobExecute jobExecute, DevExpress.XtraScheduler.SchedulerStorage storage)
        {
            m_durations.Add(jobExecute.Duration);
            m_jobExecute = jobExecute;
            m_storage = storage;
        }

        public ISchedule Schedule
        {
            get
            {
                return m_schedule;
            }
        }

        public DevExpress.XtraScheduler.SchedulerStorage Storage
        {
            get
            {
                return m_storage;
            }
            set
            {
                m_storage = value;
            }
        }

        public IJobExecute JobExecute
        {
            get
            {
                return m_jobExecute;
            }
        }

        public CheckState State
        {
            get
            {
                return m_state;
            }
            set
            {
                m_state = value;
            }
        }

        public TimeSpan AverageDuration
        {
            get
            {
                TimeSpan t = TimeSpan.Zero;

                foreach (TimeSpan ts in m_durations)
                {
                    t += ts;
                }

                // An empty list returns zero here, before the division by count can run.
                if (m_durations.Count == 0)
                    return TimeSpan.Zero;

                // Averages by ticks and then drops sub-second parts: 10 s and 15 s sum to 25 s and
                // give 12.5 s, which reads back as 12 s.
                t = new TimeSpan(t.Ticks / m_durations.Count);

                return new TimeSpan(t.Days, t.Hours, t.Minutes, t.Seconds);

            }
        }

        public void AddDuration(TimeSpan duration)
        {
            m_durations.Add(duration);
        }
    }
}
