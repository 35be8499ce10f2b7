using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraScheduler;

namespace Quest.JobManagement.UI.Console
{
    public enum ShowMode
    {
        Day,
        WorkWeek,
        Week,
        Month
    }

    public enum ServerState
    {
        Details
    }

    /// <summary>
    /// Work that runs in the background: it reports its steps and can be told to stop.
    /// </summary>
    public interface IBackgroundThread
    {
        bool Cancel { set; }

        event ProgressEventHandler Progress;
    }

    public class JMServerCol : List<JMServer>
    {
    }

    /// <summary>
    /// Where a new job was asked for: the server's resource and the clicked interval.
    /// </summary>
    public class CreateJobContainer
    {
        private readonly Resource m_resource;
        private readonly Appointment m_appointment;

        public CreateJobContainer(Resource resource, Appointment appointment)
        {
            m_resource = resource;
            m_appointment = appointment;
        }

        public Resource Resouce
        {
            get { return m_resource; }
        }

        public Appointment Appointment
        {
            get { return m_appointment; }
        }
    }

    /// <summary>
    /// The keys of the calendar menu's standard items.
    /// </summary>
    public static class KeyCalenItem
    {
        public const string New = "New";
        public const string EditSched = "EditSched";
        public const string DeleteSched = "DeleteSched";
        public const string EditJob = "EditJob";
        public const string DeleteJob = "DeleteJob";
        public const string Separ1 = "Separ1";
        public const string Separ2 = "Separ2";
        public const string Separ3 = "Separ3";
        public const string Separ4 = "Separ4";
        public const string Start = "Start";
        public const string Stop = "Stop";
        public const string ToToday = "ToToday";
        public const string ZoomIn = "ZoomIn";
        public const string ZoomOut = "ZoomOut";
        public const string ZoomToFullDay = "ZoomToFullDay";
        public const string PageUp = "PageUp";
        public const string PageDown = "PageDown";
    }

    /// <summary>
    /// Delivers a key message to a control as the keyboard would, through the control's
    /// PreProcessMessage (user32's SendMessage does nothing under Mono).
    /// </summary>
    internal static class UnManagedMethods
    {
        public const uint WM_KEYDOWN = 0x0100;

        /// <summary>
        /// Gives true when the control of hWnd handled the message.
        /// </summary>
        public static bool SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }
            Message m = Message.Create(hWnd, (int)msg, new IntPtr(wParam), new IntPtr(lParam));
            return control.PreProcessMessage(ref m);
        }
    }

    /// <summary>
    /// Texts about a job for the calendar.
    /// </summary>
    public class JobWrapperBase
    {
        private readonly IJob m_job;

        public JobWrapperBase(IJob job)
        {
            m_job = job;
        }

        /// <summary>
        /// The descriptions of the job's schedules, one a line; empty for a job without any.
        /// </summary>
        public string ScheduleDescription
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (m_job != null && m_job.Schedules != null)
                {
                    foreach (ISchedule schedule in m_job.Schedules)
                    {
                        if (!string.IsNullOrEmpty(schedule.Description))
                        {
                            sb.Append(sb.Length == 0 ? string.Empty : Environment.NewLine).Append(schedule.Description);
                        }
                    }
                }
                return sb.ToString();
            }
        }
    }
}
