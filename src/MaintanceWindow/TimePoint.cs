/*
 * Stores a day of the week and an hour as two public fields, with (-1, -1) reserved as the empty
 * point.
 */
namespace Quest.JobManagement.UI.MaintanceWindow
{
    using System;

    /// <summary>
    /// Структура, хранящая время и день
    /// </summary>
    [Serializable]
    public struct TimePoint
    {
        public int Day;
        public int Hour;

        /// <summary>
        /// True builds the empty point; false gives day 0, hour 0. That is also what
        /// default(TimePoint) holds, so an unset TimePoint is not empty.
        /// </summary>
        private TimePoint(bool isNull)
        {
            if (isNull)
            {
                this.Day = -1;
                this.Hour = -1;
            }
            else
            {
                this.Day = 0;
                this.Hour = 0;
            }
        }

        public TimePoint(int day, int hour)
        {
            this.Day = day;
            this.Hour = hour;
        }

        public bool IsEmpty()
        {
            return Day == -1 && Hour == -1;
        }

        /// <summary>
        /// Returns a new (-1, -1) point on each read; test for it with IsEmpty or ==.
        /// </summary>
        public static TimePoint Empty
        {
            get { return new TimePoint(true); }
        }

        #region
        public override string ToString()
        {
            return string.Format("Day: {0}; Hour: {1}", this.Day, this.Hour);
        }

        public static bool operator ==(TimePoint s1, TimePoint s2) 
        {
            // Both sides are boxed, and a boxed struct is never null, so the result always comes
            // from comparing Day and Hour.
            if ((object)s1 == null && (object)s2 == null)
            {
                return true;
            }

            if ((object)s1 == null || (object)s2 == null)
            {
                return false;
            }

            return s1.Day == s2.Day && s1.Hour == s2.Hour;
        }

        public static bool operator !=(TimePoint s1, TimePoint s2)
        {
            return !(s1 == s2);
        }
        #endregion
    }
}
