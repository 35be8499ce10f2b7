/*
 * Tests the maintenance-window selector, a grid with one row per day and one column per hour. A
 * selection of cells becomes a list of TimeFrame values. The Text format shows each frame as
 * (day,hour)-(day,hour), with an end hour one past the last selected hour, and frames can cross
 * midnight and the end of the week. The tests reach the private grid, view and buttons through
 * reflection and raise the grid's protected mouse and key handlers directly. Each round trip
 * checks that frames set again mark the same cells.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Quest.JobManagement.UI.MaintanceWindow;
using Xunit;

namespace Quest.JobManagement.UI.Tests
{
    public class MaintenanceWindowTests
    {
        /// <summary>
        /// Reads a private instance field by name. A wrong name makes GetField return null and the
        /// call throw.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        // A user's mouse or key action on the grid, as the message loop delivers it.
        private static void Raise(Control c, string method, EventArgs e) =>
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });

        private static MouseEventArgs At(GridControl grid, int hour, int day) // day -1: column header
        {
            // The layout assumed here is a 45 px row indicator followed by 24 equal hour columns,
            // and (2h+1)/48 of the remaining width is the middle of column h. Worked example: a
            // client width of 1005 gives 960 px for hours, so hour 3 lands at x = 45 + 7*960/48 =
            // 185, inside its 165–205 column.
            int x = 45 + (2 * hour + 1) * (grid.ClientSize.Width - 45) / 48;
            // Rows are assumed to be 17 px high with the header first: day -1 gives y = 8, and day
            // 2 gives y = 59, the middle of row 2.
            return new MouseEventArgs(MouseButtons.Left, 1, x, 17 * (day + 1) + 8, 0);
        }

        private static string Text(IEnumerable<TimeFrame> frames) =>
            string.Join(" ", frames.Select(f => $"({f.Start.Day},{f.Start.Hour})-({f.End.Day},{f.End.Hour})"));

        /// <summary>
        /// Splitting "(1,8)-(1,10)" on brackets, commas and dashes while dropping empty entries
        /// leaves 1, 8, 1, 10, which become TimeFrame(1, 8, 1, 10).
        /// </summary>
        private static List<TimeFrame> Frames(string text) => text.Split(' ').Select(f => f.Split(new[] { '(', ',', ')', '-' },
            StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray()).Select(p => new TimeFrame(p[0], p[1], p[2], p[3])).ToList();

        [Fact]
        public void Dialog_header_drag_and_OK_give_those_hours_of_every_day()
        {
            using (FrameSelectorFrm frm = new FrameSelectorFrm())
            {
                frm.TimeFrames = Frames("(1,8)-(1,10)");
                FrameSelectorControl ctl = Field<FrameSelectorControl>(frm, "m_axScheduleControl");
                List<string> raised = new List<string>();
                ctl.MaintanceWindowChanged += (s, f) => raised.Add(Text(f));
                frm.Show();
                GridControl grid = Field<GridControl>(ctl, "grid");
                // Dragging across the header from hour 3 to hour 4 selects both columns for all
                // seven days, giving (d,3)-(d,5) for each day.
                Raise(grid, "OnMouseDown", At(grid, 3, -1));
                Raise(grid, "OnMouseMove", At(grid, 4, -1));
                Raise(grid, "OnMouseUp", At(grid, 4, -1));
                Field<Button>(frm, "btnOK").PerformClick();

                string expected = string.Join(" ", Enumerable.Range(0, 7).Select(d => $"({d},3)-({d},5)"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                Assert.Equal(expected, Text(frm.TimeFrames));
                // In this sequence MaintanceWindowChanged is raised exactly once, with the frames
                // that were accepted.
                Assert.Equal(new[] { expected }, raised);
            }
        }

        [Fact]
        public void Click_on_a_cell_and_Space_apply_that_hour()
        {
            using (Form form = new Form())
            using (FrameSelectorControl ctl = new FrameSelectorControl())
            {
                form.Controls.Add(ctl);
                form.Show();
                ctl.SetTimeFrames(Frames("(1,8)-(1,10)"));
                GridControl grid = Field<GridControl>(ctl, "grid");
                // The clicked cell is day 2, hour 5. After Space it replaces the frame set
                // earlier, leaving the single frame (2,5)-(2,6).
                Raise(grid, "OnMouseDown", At(grid, 5, 2));
                Raise(grid, "OnMouseUp", At(grid, 5, 2));
                Raise(grid, "OnKeyUp", new KeyEventArgs(Keys.Space));
                Assert.Equal("(2,5)-(2,6)", Text(ctl.TimeFrames));
            }
        }

        // Cells "day:firstHour-lastHour" selected, applied; the frames set again mark the same cells.
        [Theory]
        [InlineData("2:3-5", "(2,3)-(2,6)")]
        [InlineData("2:5-5 2:7-7", "(2,5)-(2,6) (2,7)-(2,8)")]
        [InlineData("2:23-23 3:1-1", "(2,23)-(3,0) (3,1)-(3,2)")]
        [InlineData("1:22-23 2:0-23 3:0-1", "(1,22)-(3,2)")]
        [InlineData("6:22-23 0:0-1", "(6,22)-(0,2)")]
        [InlineData("0:0-1 3:5-5 6:22-23", "(3,5)-(3,6) (6,22)-(0,2)")]
        [InlineData("6:22-23", "(6,22)-(6,24)")]
        [InlineData("6:22-23 0:0-23 1:0-1", "(6,22)-(1,2)")]
        [InlineData("0:0-23 1:0-23 2:0-23 3:0-23 4:0-23 5:0-23 6:0-9 6:11-23", "(6,11)-(6,10)")]
        [InlineData("0:0-1 6:20-22", "(0,0)-(0,2) (6,20)-(6,23)")]
        public void Selection_gives_frames_and_SetTimeFrames_marks_them(string cells, string frames)
        {
            using (FrameSelectorControl ctl = new FrameSelectorControl())
            using (FrameSelectorControl again = new FrameSelectorControl())
            {
                GridView view = Field<GridView>(ctl, "view");
                // Each "day:first-last" entry is split into three numbers and selects that day's
                // row from column first through column last.
                foreach (int[] c in cells.Split(' ').Select(c => c.Split(':', '-').Select(int.Parse).ToArray()))
                    view.SelectCells(c[0], view.Columns[c[1]], c[0], view.Columns[c[2]]);
                ctl.btnSelect_Click(null, EventArgs.Empty);
                Assert.Equal(frames, Text(ctl.TimeFrames));

                // Setting the applied frames on a fresh control and applying again must give the
                // same frames and leave it unmodified. This shows that joins across days and
                // across the end of the week, such as (6,22)-(0,2), survive the round trip.
                again.SetTimeFrames(ctl.TimeFrames);
                again.btnSelect_Click(null, EventArgs.Empty);
                Assert.Equal(frames, Text(again.TimeFrames));
                Assert.False(again.IsModified());
            }
        }

        [Fact]
        public void Hours_limit_cuts_a_longer_run_into_frames_of_that_length()
        {
            using (FrameSelectorControl ctl = new FrameSelectorControl())
            {
                ctl.SetTimeFrames(Frames("(1,2)-(1,10)"));
                Field<DevExpress.XtraEditors.CheckEdit>(ctl, "cbHours").Checked = true;
                // The 8-hour run from hour 2 to hour 10 is cut into two 4-hour frames.
                Assert.Equal("(1,2)-(1,6) (1,6)-(1,10)", Text(ctl.TimeFrames));
            }
        }

        [Fact]
        public void IsModified_tells_whether_frames_differ_from_those_set()
        {
            using (FrameSelectorControl ctl = new FrameSelectorControl())
            {
                GridView view = Field<GridView>(ctl, "view");
                ctl.SetTimeFrames(Frames("(2,3)-(2,6) (4,1)-(4,2)"));
                Assert.False(ctl.IsModified());
                // Row 4 holds the (4,1)-(4,2) frame. Clearing it and selecting day 5, hour 1
                // instead makes the applied frames differ from those set.
                view.UnselectRow(4);
                view.SelectCell(5, view.Columns[1]);
                ctl.btnSelect_Click(null, EventArgs.Empty);
                Assert.True(ctl.IsModified());
            }
        }

        [Fact]
        public void TimePoint_and_TimeFrame_compare_by_value()
        {
            TimeFrame a = new TimeFrame(1, 2, 3, 4), none = null;
            Assert.True(a == new TimeFrame(new TimePoint(1, 2), new TimePoint(3, 4)));
            Assert.True(a != new TimeFrame(0, 2, 3, 4));
            Assert.True(a != new TimeFrame(1, 2, 3, 5));
            // The equality operators compare by value and accept null on either side without
            // throwing.
            Assert.True(a != none && none != a && none == (TimeFrame)null);
            Assert.True(new TimePoint(1, 2) == new TimePoint(1, 2) && new TimePoint(1, 2) != new TimePoint(2, 1));
        }

        [Fact]
        public void Grid_paints_culture_day_names_and_set_hours_selected()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // The culture is per thread and tests run one at a time on it, so it is restored in
            // finally to keep later tests unaffected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (FrameSelectorControl ctl = new FrameSelectorControl())
                using (Bitmap bmp = new Bitmap(ctl.Width, ctl.Height))
                {
                    ctl.SetTimeFrames(Frames("(3,4)-(3,5)"));
                    GridView view = Field<GridView>(ctl, "view");
                    string[] names = new string[7];
                    List<string> blue = new List<string>();
                    view.CustomDrawRowIndicator += (s, e) => names[e.RowHandle] = e.Info.DisplayText;
                    // A blue back colour marks a selected cell, recorded as row handle and hour
                    // caption, so "3:4" is day 3, hour 4.
                    view.CustomDrawCell += (s, e) => { if (e.Appearance.BackColor == Color.Blue) blue.Add(e.RowHandle + ":" + e.Column.Caption); };
                    GridControl grid = Field<GridControl>(ctl, "grid");
                    // Drawing to a bitmap makes the grid paint, which raises the custom-draw
                    // handlers without showing a window.
                    grid.DrawToBitmap(bmp, grid.ClientRectangle);
                    Assert.Equal(new CultureInfo("de-DE").DateTimeFormat.AbbreviatedDayNames, names);
                    Assert.Equal(new[] { "3:4" }, blue);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }
    }
}
