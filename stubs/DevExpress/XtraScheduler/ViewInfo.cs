// Stand-in for the DevExpress WinForms controls, which no package registry serves: the scheduler's
// layout (view infos) and hit test, written from Quest.JobManagement.UI's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraScheduler.Drawing
{
    public enum SchedulerHitTest { None, Cell, AllDayArea, AppointmentContent, ResourceHeader, DayHeader, TimeRuler }

    public class ViewInfoItem
    {
        public Rectangle Bounds { get; set; }
    }

    /// <summary>A cell, header or appointment: its resource (null without grouping) and time.</summary>
    public class SelectableIntervalViewInfo : ViewInfoItem
    {
        public Resource Resource { get; set; }
        public TimeInterval Interval { get; set; }
        public bool Selected { get; set; }
        internal SchedulerHitTest m_kind = SchedulerHitTest.Cell;
    }

    public class ResourceHeader : SelectableIntervalViewInfo
    {
        public string Caption { get; set; }
    }

    public class DayHeader : SelectableIntervalViewInfo
    {
        public string Caption { get; set; }
    }

    public class AppointmentImageInfo
    {
        public int ImageIndex { get; set; } = -1;
    }

    /// <summary>The images shown on an appointment; ImageIndex refers to Images.</summary>
    public class AppointmentImageInfoCollection : List<AppointmentImageInfo>
    {
        public ImageCollection Images { get; set; }

        internal Image GetImage(AppointmentImageInfo info)
        {
            return Images != null && info.ImageIndex >= 0 && info.ImageIndex < Images.Images.Count ? Images.Images[info.ImageIndex] : null;
        }
    }

    public class AppointmentViewInfo : SelectableIntervalViewInfo
    {
        public Appointment Appointment { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppointmentImageInfoCollection ImageInfoList { get; } = new AppointmentImageInfoCollection();
    }

    public class DayViewRow : ViewInfoItem
    {
        public TimeOfDayInterval Interval { get; set; }
    }

    public class DayViewRowCollection : List<DayViewRow>
    {
    }

    /// <summary>The time ruler; CurrentTimeItems holds the current-time mark (its Bottom is the line) when visible.</summary>
    public class TimeRulerViewInfo : ViewInfoItem
    {
        private readonly SchedulerControl m_control;

        internal TimeRulerViewInfo(SchedulerControl control, TimeRuler ruler)
        {
            m_control = control;
            Ruler = ruler;
        }

        public TimeRuler Ruler { get; private set; }
        public List<ViewInfoItem> CurrentTimeItems { get; } = new List<ViewInfoItem>();

        /// <summary>The Graphics of the paint under way, null outside a paint.</summary>
        public Graphics Graphics { get { return m_control.m_paintGraphics; } }
    }

    public class SchedulerHitInfo
    {
        public SchedulerHitInfo(SelectableIntervalViewInfo viewInfo, SchedulerHitTest hitTest)
        {
            ViewInfo = viewInfo;
            HitTest = hitTest;
        }

        public SelectableIntervalViewInfo ViewInfo { get; private set; }
        public SchedulerHitTest HitTest { get; private set; }
    }

    /// <summary>
    /// The layout of a view: a column per resource (one without grouping), separators between them,
    /// the cells, headers and appointments.
    /// </summary>
    public class SchedulerViewInfoBase
    {
        protected readonly SchedulerControl m_control;
        internal readonly SchedulerViewBase m_view;

        internal SchedulerViewInfoBase(SchedulerControl control, SchedulerViewBase view)
        {
            m_control = control;
            m_view = view;
        }

        public List<SelectableIntervalViewInfo> Cells { get; } = new List<SelectableIntervalViewInfo>();
        public List<DayHeader> DayHeaders { get; } = new List<DayHeader>();
        public List<ResourceHeader> ResourceHeaders { get; } = new List<ResourceHeader>();
        public List<ViewInfoItem> GroupSeparators { get; } = new List<ViewInfoItem>();
        public List<AppointmentViewInfo> AppointmentViewInfos { get; } = new List<AppointmentViewInfo>();

        /// <summary>What lies at pt: an appointment, a header or a cell (ViewInfo null for nothing).</summary>
        public SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly)
        {
            UpdateSelection();
            for (int i = AppointmentViewInfos.Count - 1; i >= 0; i--)
            {
                if (AppointmentViewInfos[i].Bounds.Contains(pt)) return new SchedulerHitInfo(AppointmentViewInfos[i], SchedulerHitTest.AppointmentContent);
            }
            SelectableIntervalViewInfo item = find(ResourceHeaders, pt) ?? find(DayHeaders, pt) ?? find(Cells, pt);
            if (item != null) return new SchedulerHitInfo(item, item.m_kind);
            DayViewInfo dvi = this as DayViewInfo;
            bool ruler = dvi != null && dvi.TimeRulers.Count > 0 && dvi.TimeRulers[0].Bounds.Contains(pt);
            return new SchedulerHitInfo(null, ruler ? SchedulerHitTest.TimeRuler : SchedulerHitTest.None);
        }

        private static SelectableIntervalViewInfo find<T>(List<T> items, Point pt) where T : SelectableIntervalViewInfo
        {
            foreach (T item in items)
            {
                if (item.Bounds.Contains(pt)) return item;
            }
            return null;
        }

        /// <summary>The cell of the same kind (time or all-day) as like at pt, or null.</summary>
        internal SelectableIntervalViewInfo FindCell(Point pt, SelectableIntervalViewInfo like)
        {
            foreach (SelectableIntervalViewInfo cell in Cells)
            {
                if (cell.Bounds.Contains(pt) && (like == null || cell.m_kind == like.m_kind)) return cell;
            }
            return null;
        }

        /// <summary>Marks the selected cells and appointments.</summary>
        internal void UpdateSelection()
        {
            TimeInterval sel = m_control.m_selectedInterval;
            foreach (SelectableIntervalViewInfo cell in Cells)
            {
                cell.Selected = sel.Duration > TimeSpan.Zero && cell.Interval.Start >= sel.Start && cell.Interval.End <= sel.End && cell.Resource == m_control.SelectedResource;
            }
            foreach (AppointmentViewInfo avi in AppointmentViewInfos) avi.Selected = m_control.SelectedAppointments.Contains(avi.Appointment);
        }

        internal static SchedulerViewInfoBase Create(SchedulerControl control, SchedulerViewBase view)
        {
            return view is DayView ? new DayViewInfo(control, view) : new SchedulerViewInfoBase(control, view);
        }

        internal void Calculate()
        {
            Rectangle client = m_control.ClientRectangle;
            int lh = m_control.Font.Height;
            List<Resource> groups = new List<Resource>();
            SchedulerStorage storage = m_control.Storage;
            // Only Resource grouping splits the view into resource columns here. With
            // SchedulerGroupType.Date, which in DevExpress puts the resources' columns under each
            // date, this stub lays out a single ungrouped column, the same as with None.
            if (m_control.GroupType == SchedulerGroupType.Resource && storage != null) groups.AddRange(storage.Resources.Items);
            if (groups.Count == 0) groups.Add(null);
            int left = this is DayViewInfo ? Math.Max(60, m_control.Font.Height * 4) : 0;
            int top = groups[0] != null ? lh + 8 : 0;
            int sep = m_view.GroupSeparatorWidth;
            int groupWidth = Math.Max(1, (client.Width - left - sep * (groups.Count - 1)) / groups.Count);
            TimeIntervalCollection days = m_view.GetVisibleIntervals();
            TimeInterval visible = new TimeInterval(days.Start, days.End);
            List<Appointment>[] apps = new List<Appointment>[groups.Count];
            for (int g = 0; g < groups.Count; g++)
            {
                apps[g] = new List<Appointment>();
                if (storage == null) continue;
                foreach (Appointment app in storage.Appointments.Items)
                {
                    if ((groups[g] == null || Equals(app.ResourceId, groups[g].Id)) && intersects(app.Start, app.End, visible.Start, visible.End)) apps[g].Add(app);
                }
                apps[g].Sort((a, b) => a.Start != b.Start ? a.Start.CompareTo(b.Start) : b.Duration.CompareTo(a.Duration));
            }
            LayoutGroups(groups, apps, days, left, top, groupWidth, sep, lh);
            for (int g = 0; g < groups.Count; g++)
            {
                int x = left + g * (groupWidth + sep);
                if (groups[g] != null) ResourceHeaders.Add(new ResourceHeader { Resource = groups[g], Caption = groups[g].Caption, Interval = visible, Bounds = new Rectangle(x, 0, groupWidth, top), m_kind = SchedulerHitTest.ResourceHeader });
                if (g > 0) GroupSeparators.Add(new ViewInfoItem { Bounds = new Rectangle(x - sep, 0, sep, client.Height) });
            }
            UpdateSelection();
        }

        /// <summary>Week and month: a row of seven day cells a week, the appointments stacked in each cell.</summary>
        internal virtual void LayoutGroups(List<Resource> groups, List<Appointment>[] apps, TimeIntervalCollection days, int left, int top, int groupWidth, int sep, int lh)
        {
            // This stub's week view places its seven days side by side in one row, like a week of
            // the month view, whereas the DevExpress week view arranges the days in two columns.
            int weeks = Math.Max(1, days.Count / 7);
            int height = m_control.ClientSize.Height - top;
            bool month = m_view is MonthView;
            for (int g = 0; g < groups.Count; g++)
            {
                int x0 = left + g * (groupWidth + sep);
                for (int i = 0; i < days.Count; i++)
                {
                    int w = i / 7, d = i % 7;
                    Rectangle r = Rectangle.FromLTRB(x0 + groupWidth * d / 7, top + height * w / weeks, x0 + groupWidth * (d + 1) / 7, top + height * (w + 1) / weeks);
                    DateTime date = days[i].Start;
                    Cells.Add(new SelectableIntervalViewInfo { Resource = groups[g], Interval = new TimeInterval(date, date.AddDays(1)), Bounds = r });
                    string caption = month ? (date.Day == 1 || i == 0 ? date.ToString("d MMM") : date.Day.ToString()) : date.ToString("ddd d MMM");
                    DayHeaders.Add(new DayHeader { Resource = groups[g], Interval = new TimeInterval(date, date.AddDays(1)), Caption = caption, Bounds = new Rectangle(r.X, r.Y, r.Width, lh + 4), m_kind = SchedulerHitTest.DayHeader });
                    int y = r.Y + lh + 6;
                    foreach (Appointment app in apps[g])
                    {
                        if (y + lh + 2 > r.Bottom) break;
                        if (!intersects(app.Start, app.End, date, date.AddDays(1))) continue;
                        AddAppointment(app, groups[g], new Rectangle(r.X + 2, y, r.Width - 4, lh + 2));
                        y += lh + 4;
                    }
                }
            }
        }

        protected void AddAppointment(Appointment app, Resource resource, Rectangle bounds)
        {
            AppointmentViewInfo avi = new AppointmentViewInfo { Appointment = app, Resource = resource, Interval = new TimeInterval(app.Start, app.End), Bounds = bounds, m_kind = SchedulerHitTest.AppointmentContent };
            AppointmentLabelCollection labels = m_control.Storage.Appointments.Labels;
            avi.Appearance.BackColor = app.LabelId >= 0 && app.LabelId < labels.Count ? labels[app.LabelId].Color : Color.White;
            avi.Appearance.ForeColor = Color.Black;
            avi.Appearance.BorderColor = Color.Gray;
            avi.ImageInfoList.Images = m_control.AppointmentImages;
            m_control.OnAppointmentLayout(avi);
            AppointmentViewInfos.Add(avi);
        }

        protected static bool intersects(DateTime start, DateTime end, DateTime from, DateTime to)
        {
            return start < to && (end > from || (end == start && start >= from));
        }
    }

    /// <summary>
    /// The day view's layout: day headers, the all-day band, the visible rows (VisibleRows) and the
    /// time ruler (TimeRulers[0]).
    /// </summary>
    public class DayViewInfo : SchedulerViewInfoBase
    {
        internal DayViewInfo(SchedulerControl control, SchedulerViewBase view) : base(control, view) { }

        public DayViewRowCollection VisibleRows { get; } = new DayViewRowCollection();
        public List<TimeRulerViewInfo> TimeRulers { get; } = new List<TimeRulerViewInfo>();

        internal override void LayoutGroups(List<Resource> groups, List<Appointment>[] apps, TimeIntervalCollection days, int left, int top, int groupWidth, int sep, int lh)
        {
            DayView view = (DayView)m_view;
            int nd = days.Count;
            // the all-day band: appointments marked AllDay or a day long, in lanes across the days
            List<KeyValuePair<Appointment, int>>[] allDay = new List<KeyValuePair<Appointment, int>>[groups.Count];
            int lanes = 1;
            for (int g = 0; g < groups.Count; g++)
            {
                allDay[g] = new List<KeyValuePair<Appointment, int>>();
                List<int> laneEnds = new List<int>();
                foreach (Appointment app in apps[g])
                {
                    if (!app.AllDay && app.Duration < TimeSpan.FromDays(1)) continue;
                    int first = dayIndex(days, app.Start), lane = laneEnds.FindIndex(end => end < first);
                    if (lane < 0)
                    {
                        lane = laneEnds.Count;
                        laneEnds.Add(0);
                    }
                    laneEnds[lane] = Math.Max(first, dayIndex(days, app.End.AddTicks(-1)));
                    allDay[g].Add(new KeyValuePair<Appointment, int>(app, lane));
                }
                lanes = Math.Max(lanes, laneEnds.Count);
            }
            int headerTop = top, bandTop = top + lh + 6, laneHeight = lh + 4;
            int rowsTop = bandTop + lanes * laneHeight + 4, rowHeight = lh + 6;
            int rowCount = Math.Max(1, (m_control.ClientSize.Height - rowsTop) / rowHeight);
            // the rows: from TopRowTime, aligned to the scale and kept inside VisibleTime
            TimeSpan scale = view.TimeScale, vtStart = view.VisibleTime.Start, vtEnd = view.VisibleTime.End;
            long total = (long)Math.Ceiling((vtEnd - vtStart).Ticks / (double)scale.Ticks);
            long topIndex = Math.Max(0, Math.Min((view.m_topRowTime - vtStart).Ticks / scale.Ticks, total - rowCount));
            view.m_topRowTime = vtStart + TimeSpan.FromTicks(scale.Ticks * topIndex);
            int right = m_control.ClientSize.Width;
            for (int k = 0; k < rowCount && topIndex + k < total; k++)
            {
                TimeSpan rs = view.m_topRowTime + TimeSpan.FromTicks(scale.Ticks * k);
                TimeSpan re = rs + scale < vtEnd ? rs + scale : vtEnd;
                VisibleRows.Add(new DayViewRow { Interval = new TimeOfDayInterval(rs, re), Bounds = new Rectangle(left, rowsTop + k * rowHeight, right - left, rowHeight) });
            }
            int shown = VisibleRows.Count;
            TimeSpan rowsStart = view.m_topRowTime, rowsEnd = shown > 0 ? VisibleRows[shown - 1].Interval.End : rowsStart;
            TimeRulerViewInfo ruler = new TimeRulerViewInfo(m_control, view.TimeRulers.Count > 0 ? view.TimeRulers[0] : new TimeRuler());
            ruler.Bounds = new Rectangle(0, rowsTop, left, shown * rowHeight);
            TimeSpan now = DateTime.Now.TimeOfDay;
            if (now >= rowsStart && now < rowsEnd)
            {
                int y = rowsTop + (int)((now - rowsStart).Ticks * rowHeight / scale.Ticks);
                ruler.CurrentTimeItems.Add(new ViewInfoItem { Bounds = new Rectangle(0, y - 2, left, 2) });
            }
            TimeRulers.Add(ruler);
            for (int g = 0; g < groups.Count; g++)
            {
                int x0 = left + g * (groupWidth + sep);
                Func<int, int> dayX = d => x0 + groupWidth * d / nd;
                for (int d = 0; d < nd; d++)
                {
                    DateTime date = days[d].Start.Date;
                    int x = dayX(d), w = dayX(d + 1) - x;
                    DayHeaders.Add(new DayHeader { Resource = groups[g], Interval = new TimeInterval(date, date.AddDays(1)), Caption = date.ToString("ddd d MMM"), Bounds = new Rectangle(x, headerTop, w, lh + 6), m_kind = SchedulerHitTest.DayHeader });
                    Cells.Add(new SelectableIntervalViewInfo { Resource = groups[g], Interval = new TimeInterval(date, date.AddDays(1)), Bounds = new Rectangle(x, bandTop, w, rowsTop - bandTop), m_kind = SchedulerHitTest.AllDayArea });
                    foreach (DayViewRow row in VisibleRows)
                    {
                        Cells.Add(new SelectableIntervalViewInfo { Resource = groups[g], Interval = new TimeInterval(date + row.Interval.Start, date + row.Interval.End), Bounds = new Rectangle(x, row.Bounds.Y, w, rowHeight) });
                    }
                    layoutTimed(apps[g], groups[g], date + rowsStart, date + rowsEnd, scale, x, w, rowsTop, rowHeight);
                }
                foreach (KeyValuePair<Appointment, int> pair in allDay[g])
                {
                    int first = dayIndex(days, pair.Key.Start), x = dayX(first), x2 = dayX(Math.Max(first, dayIndex(days, pair.Key.End.AddTicks(-1))) + 1);
                    AddAppointment(pair.Key, groups[g], new Rectangle(x + 2, bandTop + 2 + pair.Value * laneHeight, x2 - x - 4, lh + 2));
                }
            }
        }

        private static int dayIndex(TimeIntervalCollection days, DateTime t)
        {
            if (t < days.Start) return 0;
            return Math.Min(days.Count - 1, (int)(t.Date - days.Start.Date).TotalDays);
        }

        /// <summary>Appointments of a day column as boxes over the rows they touch, side by side where they overlap.</summary>
        private void layoutTimed(List<Appointment> apps, Resource resource, DateTime from, DateTime to, TimeSpan scale, int x, int w, int rowsTop, int rowHeight)
        {
            List<int[]> spans = new List<int[]>();
            List<Appointment> shown = new List<Appointment>();
            int rows = (int)Math.Ceiling((to - from).Ticks / (double)scale.Ticks);
            foreach (Appointment app in apps)
            {
                if (app.AllDay || app.Duration >= TimeSpan.FromDays(1) || !intersects(app.Start, app.End, from, to)) continue;
                int r1 = (int)Math.Max(0, (app.Start - from).Ticks / scale.Ticks);
                int r2 = (int)Math.Min(rows, Math.Ceiling((app.End - from).Ticks / (double)scale.Ticks));
                spans.Add(new[] { r1, Math.Max(r2, r1 + 1), 0 });
                shown.Add(app);
            }
            List<int> laneEnds = new List<int>();
            foreach (int[] span in spans)
            {
                int lane = laneEnds.FindIndex(end => end <= span[0]);
                if (lane < 0)
                {
                    lane = laneEnds.Count;
                    laneEnds.Add(0);
                }
                laneEnds[lane] = span[1];
                span[2] = lane;
            }
            int laneWidth = Math.Max(4, (w - 8) / Math.Max(1, laneEnds.Count));
            for (int i = 0; i < shown.Count; i++)
            {
                int[] s = spans[i];
                AddAppointment(shown[i], resource, new Rectangle(x + 2 + s[2] * laneWidth, rowsTop + s[0] * rowHeight + 1, laneWidth - 2, (s[1] - s[0]) * rowHeight - 2));
            }
        }
    }
}
