/*
 * Lets the user mark hours of a week on a 7-row by 24-column grid and turns the marked hours into
 * a list of TimeFrame runs. Marked hours live in the days array, with one Day per row and one flag
 * per hour. Selecting cells in the grid changes nothing until btnSelect_Click or btnUnselect_Click
 * copies the selection into days; Space and Shift+Space also reach these. Each change to days or
 * to the hour limit then calls reCalculateFrames, which walks days through findNextFrame and
 * findNextScope, and raises MaintanceWindowChanged with the new list. SetTimeFrames works the
 * other way: it marks days from given frames, selects the matching cells and keeps those frames
 * for IsModified.
 */
namespace Quest.JobManagement.UI.MaintanceWindow
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using Quest.JobManagement.UI.Resources;

    public partial class FrameSelectorControl : UserControl
    {
        #region Private Members
        /// <summary>
        /// Row i of the grid is days[i]; index 0 is the first entry of AbbreviatedDayNames, which
        /// is Sunday.
        /// </summary>
        private Day[] days;
        /// <summary>
        /// Longest run, in hours, before a frame is cut. 168 is 7 × 24, a full week, so no run is
        /// cut; the spinner sets 1 to 24 while the checkbox is on.
        /// </summary>
        private int hours = 168;
        /// <summary>
        /// True from a mouse-down on a column header until the next mouse-up; view_MouseMove
        /// extends the selection only while it is set.
        /// </summary>
        private bool selecting;
        /// <summary>
        /// Frames last passed to SetTimeFrames; IsModified treats null as modified.
        /// </summary>
        private List<TimeFrame> oldframes;
        /// <summary>
        /// Null until first computed; reCalculateFrames replaces it with a new list each time.
        /// </summary>
        private List<TimeFrame> frames;
        #endregion

        public FrameSelectorControl()
        {
            this.InitializeComponent();
            
            // Resource texts replace the designer's starred placeholder captions.
            this.lblHour.Text = Resource.FrameSelectorControl_labels_lblHour;
            this.cbHours.Text = Resource.FrameSelectorControl_buttons_cbHours;
            this.btnSelect.Text = Resource.FrameSelectorControl_buttons_btnSelect;
            this.btnUnselect.Text = Resource.FrameSelectorControl_buttons_btnUnselect;

            // Each column's VisibleIndex equals its hour. The select and unselect handlers rely on
            // that, and the designer turns column moving off so it stays true.
            for (int i = 0; i < 24; i++)
            {
                GridColumn column = view.Columns.Add();
                column.Caption = i.ToString();
                column.VisibleIndex = i;
                column.ColumnEdit = new DevExpress.XtraEditors.Repository.RepositoryItem();
                column.Width = 10;
            }

            // Binds the seven Day rows before the handlers below are attached.
            resetDays();

            view.CustomDrawCell += view_CustomDrawCell;
            view.CustomDrawRowIndicator += view_CustomDrawRowIndicator;

            view.MouseUp += view_MouseUp;
            view.MouseDown += view_MouseDown;
            view.MouseMove += view_MouseMove;

            view.TopRowChanged += view_TopRowChanged;
            view.KeyUp += view_KeyUp;
        }

        public List<TimeFrame> TimeFrames
        {
            get
            {
                // Computed lazily on first read.
                if (this.frames == null)
                {
                    this.reCalculateFrames();
                }
                return this.frames;
            }
        }

        /// <summary>
        /// Old format Maintenance Window has intersection with New format. We really cannot to re-use this code.
        /// </summary>
        /// <param name="frames">old format time frames</param>
        public void SetTimeFrames(List<TimeFrame> frames)
        {
            this.oldframes = frames;

            resetDays();

            foreach (TimeFrame timeFrame in frames)
            {
                // A frame that changes day, or ends at an earlier hour than it starts, is split
                // across days. For example, (5,20)-(0,4) marks hours 20–23 of day 5, hours 0–3 of
                // day 0 and all of day 6. A same-day frame whose End.Hour is below its Start.Hour
                // wraps the whole week and marks the six days in between.
                if (timeFrame.Start.Day != timeFrame.End.Day || timeFrame.End.Hour < timeFrame.Start.Hour)
                {
                    for (int i = timeFrame.Start.Hour; i < 24; i++)
                    {
                        days[timeFrame.Start.Day].Hours[i] = true;
                    }

                    for (int i = 0; i < timeFrame.End.Hour; i++)
                    {
                        days[timeFrame.End.Day].Hours[i] = true;
                    }

                    // The days between go round the week, so a frame joined over the week's end
                    // (end before start) marks Sunday after Saturday.
                    for (int i = (timeFrame.Start.Day + 1) % 7; i != timeFrame.End.Day; i = (i + 1) % 7)
                    {
                        for (int j = 0; j < 24; j++)
                        {
                            days[i].Hours[j] = true;
                        }
                    }
                }
                else
                {
                    // End.Hour is exclusive: (2,9)-(2,12) marks hours 9, 10 and 11 of day 2.
                    for (int i = timeFrame.Start.Hour; i < timeFrame.End.Hour; i++)
                    {
                        days[timeFrame.Start.Day].Hours[i] = true;
                    }
                }
            }

            // Frames are rebuilt from days, so the list raised can differ from the one passed in,
            // for example when the hour limit splits a frame.
            reCalculateFrames();
            selectCells();
            RaiseMaintanceWindowChanged();
        }

        private void selectCells()
        {
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 24; j++)
                {
                    if (days[i].Hours[j])
                    {
                        // The row index is used directly as the row handle, matching the order of
                        // the bound days array.
                        view.SelectCell(i, view.Columns[j]);
                    }
                }
            }
            grid.Invalidate();
        }

        #region Events
        
        public delegate void TimeFramesDelegate(FrameSelectorControl sender, List<TimeFrame> timeFrames);
        public event TimeFramesDelegate MaintanceWindowChanged;

        protected virtual void RaiseMaintanceWindowChanged()
        {
            if (MaintanceWindowChanged != null)
            {
                // Handlers receive the same list instance that TimeFrames returns.
                this.MaintanceWindowChanged(this, this.frames);
            }
        }

        #endregion

        #region Private Methods

        private void resetDays()
        {
            // A fresh array clears every mark, and rebinding it as DataSource gives the grid its
            // seven rows.
            this.days = new Day[7];
            for (int i = 0; i < 7; i++)
            {
                this.days[i] = new Day(i);
            }

            this.grid.DataSource = this.days;
        }

        /// <summary>
        /// Counts the hours from (sd, sh) up to (ed, eh), with ed not before sd. (0,22) to (1,3)
        /// gives 0 + 24 − 22 + 3 = 5, and (0,10) to (2,4) gives 24 + 14 + 4 = 42.
        /// </summary>
        private int calcFullHours(int sd, int sh, int ed, int eh)
        {
            int i = 0;

            if (sd == ed)
            {
                i += eh - sh;
            }
            else
            {
                i = 24 * (ed - sd - 1);
                i += 24 - sh + eh;
            }

            return i;
        }

        private void selectColumn(GridColumn column)
        {
            // Selects one hour in all seven rows.
            view.SelectCells(0, column, days.Length - 1, column);
            grid.Invalidate();
        }

        private void reCalculateFrames()
        {
            // The cursor returns to Default in finally, even when the search throws.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                frames = new List<TimeFrame>();

                TimeFrame fr = null;
                // Frames are chained: each search resumes at the previous frame's End.
                while ((fr = findNextFrame(fr)) != null)
                {
                    frames.Add(fr);
                }

                if (frames.Count > 1)
                {
                    // With the spinner capped at 24, hours exceeds 24 only while the checkbox is
                    // off. In that case a run that reaches Saturday 24:00 and one that starts
                    // Sunday 0:00 form a single run across the week's end. The last frame takes
                    // the first frame's End, giving a frame such as (6,20)-(0,5), and the first
                    // frame is dropped.
                    if (hours > 24)
                    {
                    TimeFrame lastFrame = frames[frames.Count - 1];
                    if (lastFrame.End.Day == 6 && lastFrame.End.Hour == 24)
                    {
                        // Ends with 24:00 hour
                        TimeFrame firstFrame = frames[0];
                        if (firstFrame.Start.Day == 0 && firstFrame.Start.Hour == 0)
                        {
                            // Starts from 0:00 hour
                            lastFrame.End = new TimePoint(firstFrame.End.Day, firstFrame.End.Hour);
                            frames.Remove(firstFrame);
                        }
                    }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the next run of marked hours after fr, or null when none remain. The search
        /// resumes at fr.End, which is unmarked or, where the hours limit cut fr, the next frame's
        /// first hour. An End of (6, 24) rolls day to 7 and ends the search.
        /// </summary>
        private TimeFrame findNextFrame(TimeFrame fr)
        {
            // Empty makes findNextScope start at day 0, hour 0.
            TimePoint start = TimePoint.Empty;
            if (fr != null)
            {
                start = new TimePoint(fr.End.Day, fr.End.Hour);
            }

            TimePoint st;
            TimePoint et;

            TimePoint tp = findNextScope(start, true);
            if (!tp.IsEmpty())
            {
                // Setting start
                st = tp;

                // The end search measures length from st, so the hour limit applies to each frame
                // separately.
                tp = findNextScope(st, false);
                if (tp.IsEmpty())
                {
                    // Thats all
                    return null;
                }

                // Setting end
                et = tp;

                return new TimeFrame(st, et);
            }

            return null;
        }

        /// <summary>
        /// With scopeMode true, returns the first marked hour at or after tp, or Empty when none
        /// remain. With scopeMode false, returns the first unmarked hour after tp, the hour where
        /// the run from tp reaches the limit, or (6,24) when the run lasts to the week's end. For
        /// example, with hours 2–4 of day 0 marked, a true search from Empty returns (0,2), and a
        /// false search from (0,2) returns (0,5).
        /// </summary>
        private TimePoint findNextScope(TimePoint tp, bool scopeMode)
        {
            int day = 0;
            int hour = 0;
            int startday = 0;
            int starthour = 0;

            if (!tp.IsEmpty())
            {
                day = startday = tp.Day;
                hour = starthour = tp.Hour;
            }

            // Only the start search examines tp itself; the end search begins one hour later,
            // because tp is already the run's first marked hour. A tp of (6,24) fails this test
            // and steps to day 7, which ends the search.
            if (day < 7 && hour < 24)
            {
                if (scopeMode && days[day].Hours[hour])
                {
                    return new TimePoint(day, hour);
                }
            }

            hour++;
            if (hour >= 24)
            {
                day++;
            }

            // The assignment wraps hour to 0 after a day change. The >= 0 test always holds, so
            // only day < 7 ends the loop.
            while ((day < 7) && (hour = ((hour < 24) ? hour : 0)) >= 0)
            {
                if (days[day].Hours[hour] != scopeMode)
                {
                    // In end mode a marked hour extends the run until the limit is reached. With
                    // hours set to 4 and hours 0 to 8 of day 0 marked, this returns (0,4). The
                    // next search starts a new frame at that still-marked hour, giving
                    // (0,0)-(0,4), (0,4)-(0,8) and (0,8)-(0,9).
                    if (!scopeMode && (calcFullHours(startday, starthour, day, hour) >= hours))
                    {
                        return new TimePoint(day, hour);
                    }
                }
                else
                {
                    return new TimePoint(day, hour);
                }

                hour++;
                if (hour >= 24)
                {
                    day++;
                }
            }

            if (!scopeMode)
            {
                // A run still marked at Saturday 23:00 ends at the week's end point (6,24).
                return new TimePoint(6, 24);
            }

            return TimePoint.Empty;
        }

        #endregion

        #region Control Handles

        private void view_MouseDown(object sender, MouseEventArgs e)
        {
            GridHitInfo hitInfo = view.CalcHitInfo(e.Location);

            // Only clicks on a column header start a selection. A first click without Control held
            // clears all seven rows first; with Control held, columns accumulate.
            if (hitInfo.InColumn)
            {
                if (!this.selecting && ModifierKeys != Keys.Control)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        view.UnselectRow(i);
                    }
                }

                this.selecting = true;
                selectColumn(hitInfo.Column);
            }
        }

        private void view_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag. A hit on the header's filter button selects all 7 × 24 cells.
            this.selecting = false;
            GridHitInfo hitInfo = view.CalcHitInfo(e.Location);
            if (hitInfo.HitTest == GridHitTest.ColumnFilterButton)
            {
                // Select all
                view.SelectCells(0, view.Columns[0], days.Length - 1, view.Columns[view.Columns.Count - 1]);
                view.RefreshData();
            }
        }

        private void view_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.selecting)
            {
                GridHitInfo hitInfo = view.CalcHitInfo(e.Location);
                // Each header the pointer passes over during the drag is selected as a whole
                // column.
                if (hitInfo.Column != null)
                {
                    selectColumn(hitInfo.Column);
                }
            }
        }

        private void view_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
        }

        private void view_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            // The row header shows the day's abbreviated name; the handle check keeps out rows
            // that are not days.
            if (e.RowHandle >= 0 && e.RowHandle < 7)
            {
                e.Info.DisplayText = days[e.RowHandle].Name;
            }
        }

        private void view_TopRowChanged(object sender, EventArgs e)
        {
            // Keeps the first day at the top so the seven rows never scroll.
            view.TopRowIndex = 0;
        }

        private void view_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                // Only Shift alone unselects; Shift combined with another modifier does not equal
                // Keys.Shift, so it selects.
                if (ModifierKeys != Keys.Shift)
                {
                    this.btnSelect_Click(sender, e);
                }
                else
                {
                    this.btnUnselect_Click(sender, e);
                }
            }
        }

        #endregion

        #region controls

        /// <summary>
        /// Makes days match the grid selection exactly: every hour is cleared, then each selected
        /// cell is marked.
        /// </summary>
        public void btnSelect_Click(object sender, EventArgs e)
        {
            GridCell[] cells = view.GetSelectedCells();

            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 24; j++)
                {
                    days[i].Hours[j] = false;
                }
            }

            foreach (GridCell cell in cells)
            {
                days[cell.RowHandle].Hours[cell.Column.VisibleIndex] = true;
            }

            this.reCalculateFrames();
            this.RaiseMaintanceWindowChanged();
        }

        /// <summary>
        /// Clears only the selected hours and leaves all other marks in place.
        /// </summary>
        private void btnUnselect_Click(object sender, EventArgs e)
        {
            GridCell[] cells = view.GetSelectedCells();

            foreach (GridCell cell in cells)
            {
                days[cell.RowHandle].Hours[cell.Column.VisibleIndex] = false;
            }

            this.reCalculateFrames();
            this.RaiseMaintanceWindowChanged();
        }

        private void spnHours_EditValueChanged(object sender, EventArgs e)
        {
            // IsFloatValue is off, so the spinner holds a whole number from 1 to 24; it becomes
            // the new frame length limit.
            this.hours = (int)this.spnHours.Value;
            this.reCalculateFrames();
            this.RaiseMaintanceWindowChanged();
        }

        private void cbHours_CheckedChanged(object sender, EventArgs e)
        {
            this.spnHours.Enabled = this.cbHours.Checked;
            // Unchecking restores 168, a full week, so no frame is cut.
            this.hours = this.cbHours.Checked ? (int)this.spnHours.Value : 168;
            this.reCalculateFrames();
            this.RaiseMaintanceWindowChanged();
        }

        #endregion

        #region Indication Of Changes
        /// <summary>
        /// Is this possible that something was changed?
        /// </summary>
        /// <returns>true, if we hope that TimeFrames were modified</returns>
        public bool IsModified()
        {
            // 1. compare count of frames
            if (this.oldframes == null || this.oldframes.Count != this.frames.Count)
            {
                return true;
            }

            // With equal counts, each old frame must equal some current frame by Start and End;
            // order does not matter.
            foreach (TimeFrame of in this.oldframes)
            {
                bool modified = true;
                foreach (TimeFrame nf in this.frames)
                {
                    if (nf == of)
                    {
                        modified = false;
                        break;
                    }
                }

                if (modified)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion


        /// <summary>
        /// One grid row: a day name taken from the current culture's abbreviated day names, plus 24
        /// hour flags indexed by hour.
        /// </summary>
        private class Day
        {
            private string name;
            private bool[] hours;

            public Day(int day)
            {
                this.hours = new bool[24];
                this.name = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[day];
            }

            public string Name
            {
                get
                {
                    return this.name;
                }
            }

            /// <summary>
            /// Returns the array itself, so writes through Hours change this Day.
            /// </summary>
            public bool[] Hours
            {
                get
                {
                    return this.hours;
                }
            }
        }
    }
}
