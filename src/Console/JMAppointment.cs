/*
 * Copies the start, duration and subject of a scheduler appointment into a plain IJMAppointment.
 */
#region Using Directives
using System;
#endregion

namespace Quest.JobManagement.UI.Console
{
    public class JMAppointment : IJMAppointment
    {
        /// <summary>
        /// IsSeries is not copied and stays false unless it is set afterwards; a null app throws on
        /// the first read.
        /// </summary>
        public JMAppointment(DevExpress.XtraScheduler.Appointment app)
        {
            this.Start = app.Start;
            this.Duration = app.Duration;
            this.Subject = app.Subject;
        }

        #region IJMAppointment Members

        public string Subject
        {
            get;
            set;
        }

        public DateTime Start
        {
            get;
            set;
        }

        public TimeSpan Duration
        {
            get;
            set;
        }

        public bool IsSeries
        {
            get;                                   
            set;
        }

        #endregion
    }
}
