/*
 * Holds a weekly time span as a start and an end TimePoint and compares spans by value. As built
 * by FrameSelectorControl, the end is exclusive and its hour can be 24 at the week's end. Its day
 * can also come before the start day when the span wraps around the week.
 */
namespace Quest.JobManagement.UI.MaintanceWindow
{
    using System;

    /// <summary>
    /// Класс, описывающий интервал времени активности расписания
    /// </summary>
    [Serializable]
    public class TimeFrame
    {
        private TimePoint start;
        private TimePoint end;

        public TimeFrame(TimePoint start, TimePoint end)
        {
            this.start = start;
            this.end = end;
        }

        /// <summary>
        /// Shorthand that builds both TimePoints from plain day and hour numbers.
        /// </summary>
        public TimeFrame(int startDay, int startHour, int endDay, int endHour)
        {
            this.start = new TimePoint(startDay, startHour);
            this.end = new TimePoint(endDay, endHour);
        }

        public TimePoint Start
        {
            get
            {
                return this.start;
            }
            set
            {
                this.start = value;
            }
        }

        public TimePoint End
        {
            get
            {
                return this.end;
            }
            set
            {
                this.end = value;
            }
        }

        public override string ToString()
        {
            return string.Format("Start ({0}); End ({1})", this.start, this.end); 
        }

        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise spans are equal when both Start and
        /// End match, so (1,8)-(1,17) equals a separately built (1,8)-(1,17).
        /// </summary>
        public static bool operator ==(TimeFrame s1, TimeFrame s2) 
        {
            if ((object)s1 == null && (object)s2 == null)
            {
                return true;
            }

            if ((object)s1 == null || (object)s2 == null)
            {
                return false;
            }

            return s1.Start == s2.Start && s1.End == s2.End;
        }

        public static bool operator !=(TimeFrame s1, TimeFrame s2)
        {
            return !(s1 == s2);
        }
    }
}
