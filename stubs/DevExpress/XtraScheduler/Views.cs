// Stand-in for the DevExpress WinForms controls, which no package registry serves: the scheduler's
// views and options, written from Quest.JobManagement.UI's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using DevExpress.Utils;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Native;

namespace DevExpress.XtraScheduler
{
    public enum SchedulerViewType { Day, Week, Month, WorkWeek }

    public enum SchedulerGroupType { None, Date, Resource }

    public enum UsedAppointmentType { None, All, Custom }

    public enum ToolTipVisibility { Standard, Always, Never }

    public enum NavigationButtonVisibility { Auto, Always, Never }

    public enum AppointmentTimeVisibility { Auto, Always, Never }

    public class TimeSlot
    {
        public TimeSlot(TimeSpan value, string displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        public TimeSpan Value { get; set; }
        public string DisplayName { get; set; }
    }

    public class TimeSlotCollection : List<TimeSlot>
    {
        public TimeSlot Add(TimeSpan value, string displayName)
        {
            TimeSlot slot = new TimeSlot(value, displayName);
            Add(slot);
            return slot;
        }
    }

    public class TimeRuler
    {
        public bool ShowMinutes { get; set; }
    }

    public class TimeRulerCollection : List<TimeRuler>
    {
    }

    /// <summary>AllowAppointmentDrag None forbids dragging; otherwise the AllowAppointmentDrag event decides.</summary>
    public class SchedulerOptionsCustomization
    {
        public UsedAppointmentType AllowAppointmentDrag { get; set; } = UsedAppointmentType.All;
        public bool AllowAppointmentMultiSelect { get; set; } = true;
        public UsedAppointmentType AllowAppointmentResize { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowInplaceEditor { get; set; } = UsedAppointmentType.All;
    }

    /// <summary>ToolTipVisibility Never turns the appointments' hints off.</summary>
    public class SchedulerOptionsView
    {
        public ToolTipVisibility ToolTipVisibility { get; set; }
    }

    public class AppointmentDisplayOptions
    {
        public AppointmentTimeVisibility StartTimeVisibility { get; set; }
        public AppointmentTimeVisibility EndTimeVisibility { get; set; }
    }

    /// <summary>The day view's colours: the all-day band and the current-time mark of the time ruler.</summary>
    public class DayViewAppearance
    {
        public AppearanceObject AllDayArea { get; } = new AppearanceObject();
        public AppearanceObject TimeRulerNowArea { get; } = new AppearanceObject();
        public AppearanceObject TimeRulerNowLine { get; } = new AppearanceObject();
    }

    public abstract class SchedulerViewBase
    {
        private int m_groupSeparatorWidth = 10;
        protected readonly SchedulerControl m_control;

        protected SchedulerViewBase(SchedulerControl control)
        {
            m_control = control;
        }

        public abstract SchedulerViewType Type { get; }

        /// <summary>Width of the separator between two resource columns.</summary>
        public int GroupSeparatorWidth
        {
            get { return m_groupSeparatorWidth; }
            set { m_groupSeparatorWidth = Math.Max(0, value); m_control.LayoutChanged(); }
        }

        /// <summary>The selected cells' interval (shared by the views).</summary>
        public TimeInterval SelectedInterval { get { return m_control.m_selectedInterval; } }

        /// <summary>The layout of the view as last painted (calculated on demand).</summary>
        public SchedulerViewInfoBase ViewInfo { get { return m_control.GetViewInfo(this); } }

        /// <summary>The days that the view shows, computed from the control's Start.</summary>
        public virtual TimeIntervalCollection GetVisibleIntervals()
        {
            DateTime first;
            int count;
            GetDays(m_control.Start, out first, out count);
            TimeIntervalCollection result = new TimeIntervalCollection();
            for (int i = 0; i < count; i++) result.Add(new TimeInterval(first.AddDays(i), first.AddDays(i + 1)));
            return result;
        }

        protected abstract void GetDays(DateTime start, out DateTime first, out int count);
    }

    /// <summary>Days as columns and the times of the day as rows at TimeScale, from TopRowTime on.</summary>
    public class DayView : SchedulerViewBase
    {
        private TimeSpan m_timeScale = TimeSpan.FromMinutes(30);
        internal TimeSpan m_topRowTime;

        public DayView(SchedulerControl control) : base(control)
        {
            foreach (int minutes in new[] { 60, 30, 15, 10, 6, 5 }) TimeSlots.Add(TimeSpan.FromMinutes(minutes), minutes + " Minutes");
            VisibleTime = new TimeOfDayInterval(TimeSpan.Zero, TimeSpan.FromDays(1));
            VisibleTime.m_changed = m_control.LayoutChanged;
        }

        public override SchedulerViewType Type { get { return SchedulerViewType.Day; } }
        public DayViewAppearance Appearance { get; } = new DayViewAppearance();
        public NavigationButtonVisibility NavigationButtonVisibility { get; set; }
        public TimeRulerCollection TimeRulers { get; } = new TimeRulerCollection();
        public TimeSlotCollection TimeSlots { get; } = new TimeSlotCollection();

        /// <summary>The range of the day that the rows cover.</summary>
        public TimeOfDayInterval VisibleTime { get; private set; }

        public TimeSpan TimeScale
        {
            get { return m_timeScale; }
            set
            {
                if (value <= TimeSpan.Zero) throw new ArgumentOutOfRangeException("TimeScale");
                m_timeScale = value;
                m_control.LayoutChanged();
            }
        }

        /// <summary>The time of the first visible row; a negative time throws. It is kept inside VisibleTime.</summary>
        public TimeSpan TopRowTime
        {
            get
            {
                if (m_control.ActiveView == this) m_control.GetViewInfo(this);
                return m_topRowTime;
            }
            set
            {
                if (value < TimeSpan.Zero) throw new ArgumentOutOfRangeException("TopRowTime");
                m_topRowTime = value;
                m_control.LayoutChanged();
            }
        }

        /// <summary>The days, each limited to VisibleTime.</summary>
        public override TimeIntervalCollection GetVisibleIntervals()
        {
            TimeIntervalCollection result = base.GetVisibleIntervals();
            foreach (TimeInterval day in result)
            {
                DateTime date = day.Start;
                day.Start = date + VisibleTime.Start;
                day.End = date + VisibleTime.End;
            }
            return result;
        }

        protected override void GetDays(DateTime start, out DateTime first, out int count)
        {
            // This stub's day view always shows one day from Start's date, whereas the DevExpress
            // DayView shows as many days as its DayCount property sets.
            first = start.Date;
            count = 1;
        }
    }

    /// <summary>Monday to Friday of the week of Start.</summary>
    public class WorkWeekView : DayView
    {
        public WorkWeekView(SchedulerControl control) : base(control) { }

        public override SchedulerViewType Type { get { return SchedulerViewType.WorkWeek; } }

        protected override void GetDays(DateTime start, out DateTime first, out int count)
        {
            // This stub always shows Monday to Friday, whereas DevExpress takes the work week from
            // the control's WorkDays setting.
            DateTime weekStart = SchedulerDateHelper.WeekStart(start);
            first = weekStart.AddDays(((int)DayOfWeek.Monday - (int)weekStart.DayOfWeek + 7) % 7);
            count = 5;
        }
    }

    /// <summary>The seven days of the week of Start, each a cell.</summary>
    public class WeekView : SchedulerViewBase
    {
        public WeekView(SchedulerControl control) : base(control) { }

        public override SchedulerViewType Type { get { return SchedulerViewType.Week; } }
        public AppointmentDisplayOptions AppointmentDisplayOptions { get; } = new AppointmentDisplayOptions();

        protected override void GetDays(DateTime start, out DateTime first, out int count)
        {
            first = SchedulerDateHelper.WeekStart(start);
            count = 7;
        }
    }

    /// <summary>The whole weeks that cover the month of Start, a row of seven cells each.</summary>
    public class MonthView : WeekView
    {
        public MonthView(SchedulerControl control) : base(control) { }

        public override SchedulerViewType Type { get { return SchedulerViewType.Month; } }

        protected override void GetDays(DateTime start, out DateTime first, out int count)
        {
            // This stub always covers the whole weeks of Start's month, whereas the DevExpress
            // month view shows the number of weeks set by its WeekCount property.
            DateTime monthStart = new DateTime(start.Year, start.Month, 1);
            first = SchedulerDateHelper.WeekStart(monthStart);
            DateTime last = SchedulerDateHelper.WeekStart(monthStart.AddMonths(1).AddDays(-1)).AddDays(7);
            count = (int)(last - first).TotalDays;
        }
    }

    public class SchedulerViewRepository
    {
        internal SchedulerViewRepository(SchedulerControl control)
        {
            DayView = new DayView(control);
            WorkWeekView = new WorkWeekView(control);
            WeekView = new WeekView(control);
            MonthView = new MonthView(control);
        }

        public DayView DayView { get; private set; }
        public WorkWeekView WorkWeekView { get; private set; }
        public WeekView WeekView { get; private set; }
        public MonthView MonthView { get; private set; }

        public SchedulerViewBase this[SchedulerViewType type]
        {
            get
            {
                switch (type)
                {
                    case SchedulerViewType.WorkWeek: return WorkWeekView;
                    case SchedulerViewType.Week: return WeekView;
                    case SchedulerViewType.Month: return MonthView;
                    default: return DayView;
                }
            }
        }
    }
}

namespace DevExpress.XtraScheduler.Native
{
    public static class SchedulerDateHelper
    {
        /// <summary>The first day (by the current culture) of the week that holds date.</summary>
        public static DateTime WeekStart(DateTime date)
        {
            DayOfWeek first = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            return date.Date.AddDays(-(((int)date.DayOfWeek - (int)first + 7) % 7));
        }
    }
}
