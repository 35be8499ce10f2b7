/*
 * Drives the job calendar with simulated mouse input (right-clicks that open context menus,
 * double-clicks, hovers, drops and painting) and checks what the calendar raises or draws in
 * response. Each test builds a fresh Cal inside a using block and subscribes to the calendar's
 * events, such as ScheduleChanging, JobAdding, ShowMenu, ShowCustomDialog and RefreshPressed,
 * before it acts. It then compares what those handlers recorded with the expected strings or
 * objects. Small helpers turn a menu into a caption string, click an item by its caption, and find
 * a point inside a SQL-TEST cell. The maintenance-window and server-time tests set
 * Options.Instance values, which are shared static state, before they build the calendar and paint
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using JobCalendar;
using Quest.JobManagement.UI.Console;
using Quest.JobManagement.UI.Console.JMMenu;
using Quest.JobManagement.UI.MaintanceWindow;
using Xunit;
using Res = Quest.JobManagement.UI.Resources.Resource;

namespace Quest.JobManagement.UI.Tests
{
    /// <summary>What a user does with the mouse on the calendar.</summary>
    public class CalendarMouseTests : UiTest
    {
        private static readonly DateTime Y = Cal.Y;

        /// <summary>
        /// OfType skips anything that is not a menu item, such as separators. A disabled item is
        /// written with a leading "-", so a menu with an enabled Zoom In and a disabled Zoom Out
        /// gives "Zoom In,-Zoom Out".
        /// </summary>
        private static string Captions(ContextMenuStrip menu)
        {
            return string.Join(",", menu.Items.OfType<ToolStripMenuItem>().Select(i => (i.Enabled ? "" : "-") + i.Text));
        }

        /// <summary>
        /// Single throws when no item, or more than one item, has the caption, so a missing or
        /// duplicated item fails the test instead of being skipped.
        /// </summary>
        private static void Click(ContextMenuStrip menu, string caption)
        {
            menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == caption).PerformClick();
        }

        /// <summary>A point in SQL-TEST's cell that starts at time (near its bottom, clear of appointments).</summary>
        private static Point Cell(Cal c, DateTime time)
        {
            // First throws when no SQL-TEST cell starts exactly at the given time, so a caller
            // must pass a cell boundary of the current view.
            Rectangle r = c.Sc.ActiveView.ViewInfo.Cells.First(v => v.Resource.Caption == "SQL-TEST" && v.Interval.Start == time).Bounds;
            return new Point(r.X + 5, r.Bottom - 5);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RightClickOnARun_ScheduleAndJobItemsRaiseTheirEventsWithIt(bool running)
        {
            using (Cal c = new Cal(Y))
            {
                ((MemJob)c.Prod.Jobs["Sync orders"]).IsExecution = running;
                List<string> raised = new List<string>();
                Appointment run = c.At("Sync orders", 9.5, 2);
                // Each handler adds its event name, with " with another" appended when the event
                // carries an appointment other than the right-clicked run, so a wrong appointment
                // changes the joined string and fails the assertion.
                SchedulerDetails.AppEventHandler record(string name) => (s, e) => raised.Add(name + (e.App == run ? "" : " with another"));
                c.Sd.ScheduleChanging += record("ScheduleChanging");
                c.Sd.ScheduleDeleting += record("ScheduleDeleting");
                c.Sd.JobChanging += record("JobChanging");
                c.Sd.JobDeleting += record("JobDeleting");
                c.Sd.JobStarting += record("JobStarting");
                c.Sd.JobStopping += record("JobStopping");
                ContextMenuStrip menu = c.RightClick(c.Center(run));
                foreach (string item in new[] { "Edit Schedule…", "Delete Schedule", "Edit Job…", "Delete Job", "Start Job", "Stop Job" })
                    Click(menu, item);
                // All six items are clicked, yet the expected string holds only one of JobStarting
                // and JobStopping. Clicking the disabled one of the pair must therefore raise
                // nothing: when running, Start Job is disabled, and when idle, Stop Job is.
                Assert.Equal("ScheduleChanging,ScheduleDeleting,JobChanging,JobDeleting," + (running ? "JobStopping" : "JobStarting"), string.Join(",", raised));
            }
        }

        [Fact]
        public void RightClickOnACell_NewJobGetsTheServerAndTheIntervalUnderThePointer()
        {
            using (Cal c = new Cal(Y))
            {
                AppEventArgs adding = null;
                c.Sd.JobAdding += (s, e) => adding = e;
                // The cell starting at 10:00 becomes a one-hour new job: start 10:00, end 11:00,
                // on server SQL-TEST.
                Click(c.RightClick(Cell(c, Y.AddHours(10))), "New Job…");
                Assert.Equal("SQL-TEST", adding.ServerName);
                Assert.Equal(Y.AddHours(10), adding.App.Start);
                Assert.Equal(Y.AddHours(11), adding.App.End);
            }
        }

        [Fact]
        public void RightClickOnACell_EveryItemShownCanBeClickedWithTheExamplesHandlers()
        {
            using (Cal c = new Cal(Y))
            {
                List<string> asked = new List<string>();
                c.Sd.JobAdding += (s, e) => asked.Add("New job on " + e.ServerName + " at " + e.App.Start);
                c.Sd.JobChanging += (s, e) => asked.Add("Edit job " + e.App.Subject);
                c.Sd.JobDeleting += (s, e) => asked.Add("Delete job " + e.App.Subject);
                c.Sd.JobStarting += (s, e) => asked.Add("Start job " + e.App.Subject);
                c.Sd.JobStopping += (s, e) => asked.Add("Stop job " + e.App.Subject);
                ContextMenuStrip menu = c.RightClick(Cell(c, Y.AddHours(10)));
                // The enabled items are copied to a list first, and only those are clicked.
                // Record.Exception catches each click's failure so that the assertion message
                // names the item that threw.
                foreach (ToolStripMenuItem item in menu.Items.OfType<ToolStripMenuItem>().Where(i => i.Enabled).ToList())
                {
                    Exception failure = Record.Exception(() => item.PerformClick());
                    Assert.True(failure == null, item.Text + ": " + failure);
                }
                Assert.Contains("New job on SQL-TEST at " + Y.AddHours(10), asked);
            }
        }

        /// <summary>
        /// The shown string lists the strip's captions, with disabled items marked by "-".
        /// startStop is what the host's ShowMenu handler sees for the Start and Stop items. On a
        /// cell, the host still gets both Start Job and Stop Job enabled, though neither appears
        /// among the shown captions. Week mode shows none of the Go to Today, zoom or paging items.
        /// </summary>
        [Theory]
        [InlineData(ShowMode.Day, "cell", false, "New Job…,Go to Today,Zoom In,-Zoom Out,-Zoom to Full Day,-Page Up,-Page Down", "Start Job:True,Stop Job:True")]
        [InlineData(ShowMode.Day, "schedule", false, "Edit Job…,Delete Job,Start Job,-Stop Job,Go to Today,Zoom In,-Zoom Out,-Zoom to Full Day,-Page Up,-Page Down", "Start Job:True,Stop Job:False")]
        [InlineData(ShowMode.Day, "run", false, "Edit Schedule…,Delete Schedule,Edit Job…,Delete Job,Start Job,-Stop Job,Go to Today,Zoom In,-Zoom Out,-Zoom to Full Day,-Page Up,-Page Down", "Start Job:True,Stop Job:False")]
        [InlineData(ShowMode.Day, "run", true, "Edit Schedule…,Delete Schedule,Edit Job…,Delete Job,-Start Job,Stop Job,Go to Today,Zoom In,-Zoom Out,-Zoom to Full Day,-Page Up,-Page Down", "Start Job:False,Stop Job:True")]
        [InlineData(ShowMode.Week, "run", false, "Edit Schedule…,Delete Schedule,Edit Job…,Delete Job,Start Job,-Stop Job", "Start Job:True,Stop Job:False")]
        [InlineData(ShowMode.Week, "cell", false, "New Job…", "Start Job:True,Stop Job:True")]
        public void RightClick_ShowsTheItemsThatFitWhatIsUnderThePointer(ShowMode mode, string target, bool running, string shown, string startStop)
        {
            using (Cal c = new Cal(Y))
            {
                ((MemJob)c.Prod.Jobs["Sync orders"]).IsExecution = running;
                string hostSees = null;
                // Only items whose text starts with Start or Stop and ends with Job are reported,
                // each as text:IsEnable, in menu order.
                c.Sd.ShowMenu += (s, args, menu) => hostSees = string.Join(",", menu.Items.OfType<IMenuItem>()
                    .Where(i => i.Text.EndsWith("Job") && (i.Text.StartsWith("Start") || i.Text.StartsWith("Stop"))).Select(i => i.Text + ":" + i.IsEnable));
                c.Sd.ModeShow(mode);
                // In Day mode the target cell is the one at 10:00. In Week mode it is the one
                // starting at hour 0 of Y. The schedule target is the Backup databases appointment
                // at 2:00, and the run target is Sync orders at 9:30.
                Point p = target == "cell" ? Cell(c, Y.AddHours(mode == ShowMode.Day ? 10 : 0))
                    : c.Center(target == "run" ? c.At("Sync orders", 9.5, 2) : c.At("Backup databases", 2, 0));
                Assert.Equal(shown, Captions(c.RightClick(p)));
                Assert.Equal(startStop, hostSees);
            }
        }

        [Fact]
        public void ShowMenu_TheHostsItemIsShownAndItsClickGetsTheClickedJob()
        {
            using (Cal c = new Cal(Y))
            {
                IJobEventArgs clicked = null;
                // The host adds its own item while the menu is being built. The item's Click
                // handler receives the job under the pointer, which the asserts below check:
                // server, name and ID all come from SQL-PROD's Backup databases job.
                c.Sd.ShowMenu += (s, args, menu) =>
                {
                    IMenuItem item = menu.CreateMenuItem("Custom", "Which job is this?");
                    item.Click += (sender, job) => clicked = job;
                    menu.Items.Add(item);
                };
                Click(c.RightClick(c.Center(c.At("Backup databases", 2, 0))), "Which job is this?");
                Assert.Equal("SQL-PROD", clicked.ServerName);
                Assert.Equal("Backup databases", clicked.JobName);
                Assert.Equal(c.Prod.Jobs["Backup databases"].ID, clicked.JobID);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DoubleClick_AsksTheCustomDialogThenRaisesJobChanging(bool cancel)
        {
            using (Cal c = new Cal(Y))
            {
                IJobEventArgs asked = null;
                AppEventArgs changing = null;
                // The dialog handler's return value decides the outcome: returning true (cancel)
                // leaves JobChanging unraised, so changing stays null, while false lets
                // JobChanging carry the double-clicked appointment.
                c.Sd.ShowCustomDialog += (s, job) => { asked = job; return cancel; };
                c.Sd.JobChanging += (s, e) => changing = e;
                Appointment app = c.At("Backup databases", 2, 0);
                c.Mouse("OnMouseDoubleClick", MouseButtons.Left, c.Center(app));
                Assert.Equal("Backup databases", asked.JobName);
                Assert.Same(cancel ? null : app, changing == null ? null : changing.App);
            }
        }

        [Theory]
        [InlineData(9.0, 1, false)]
        [InlineData(9.5, 2, false)]
        [InlineData(9.0, 1, true)]
        public void Hover_ShowsTheJobAndTheRunsResultOrTheHostsTexts(double hour, int label, bool custom)
        {
            using (Cal c = new Cal(Y))
            {
                // When set, the host's handler replaces both texts through its ref parameters:
                // text becomes the tooltip's title and description becomes its body.
                if (custom) c.Sd.ShowCustomToolTip += (object s, ref string description, ref string text, IJobEventArgs job) => { description = "Run of " + job.JobName; text = "Custom"; };
                string title = null, tip = null;
                c.Sc.ToolTipController.BeforeShow += (s, e) => { title = e.Title; tip = e.ToolTip; };
                Appointment run = c.At("Sync orders", hour, label);
                c.Mouse("OnMouseMove", MouseButtons.None, c.Center(run));
                Assert.Equal(custom ? "Custom" : "Job: Sync orders", title);
                // Without the host's handler, the title is "Job: " plus the job name, and the body
                // is the run's description followed by a result string chosen by label. Label 1
                // (the 9:00 run) gets the success text, and label 2 (the 9:30 run) gets the
                // failure text.
                Assert.Equal(custom ? "Run of Sync orders" : run.Description + (label == 1 ? Res.strResSuc : Res.strResFail), tip);
            }
        }

        /// <summary>What the stand-in does on a drop: DragDrop with the appointment as it was, then the move; then the timer's tick.</summary>
        private static void Drop(Cal c, Appointment app, double hours, int resource)
        {
            DataObject data = new DataObject();
            data.SetData(typeof(SchedulerDragData), new SchedulerDragData(app));
            // The drag data is stored under its own type, as a DragDrop handler would look it up,
            // and both allowed and requested effects are Move.
            Cal.Call(c.Sc, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
            app.Start = app.Start.AddHours(hours);
            app.ResourceId = resource;
            // The timer's tick handler is run directly instead of waiting for a real timer, so the
            // move is applied synchronously before the test's asserts.
            Cal.Call(c.Sd, "m_draggingTimer_Tick", null, EventArgs.Empty);
        }

        /// <summary>
        /// Worked rows for the 2:00 appointment: +3.5 h on SQL-PROD gives a start of 05:30, -1 h
        /// gives 01:00 with an end of 22:59:00, and +1 h onto resource 1 (SQL-TEST) gives 03:00.
        /// Every end falls on DateTime.MaxValue's date, and the old schedule object keeps its
        /// start.
        /// </summary>
        [Theory]
        [InlineData(0, 3.5, "05:30:00", "23:59:59")]
        [InlineData(0, -1, "01:00:00", "22:59:00")]
        [InlineData(1, 1, "03:00:00", "23:59:59")]
        public void Drag_MovesTheScheduleByTheDropOnItsOwnOrAnotherServer(int resource, double hours, string start, string end)
        {
            using (Cal c = new Cal(DateTime.Today.AddDays(1)))
            {
                int refreshes = 0;
                c.Sd.RefreshPressed += delegate { refreshes++; };
                ISchedule old = c.Prod.Jobs["Backup databases"].Schedules.Single();
                DateTime oldStart = old.ActiveStartDateTime;
                Drop(c, c.At("Backup databases", 2, 0), hours, resource);
                MemServer target = resource == 0 ? c.Prod : c.Test;
                ISchedule moved = target.Jobs["Backup databases"].Schedules.Single();
                Assert.NotSame(old, moved);
                Assert.Equal(oldStart, old.ActiveStartDateTime);
                Assert.Equal(oldStart.Date + TimeSpan.Parse(start), moved.ActiveStartDateTime);
                Assert.Equal(DateTime.MaxValue.Date + TimeSpan.Parse(end), moved.ActiveEndDateTime);
                Assert.Same(target, moved.Job.Server);
                // A move within SQL-PROD leaves it one (new) schedule, while a move to SQL-TEST
                // leaves SQL-PROD none. Either way no message is shown and the refresh event fires
                // exactly once.
                Assert.Equal(resource == 0 ? 1 : 0, c.Prod.Jobs["Backup databases"].Schedules.Count());
                Assert.Empty(Messages);
                Assert.Equal(1, refreshes);
            }
        }

        /// <summary>
        /// Makes every move fail with a JMException carrying the chosen result, so the drop takes
        /// its failure path.
        /// </summary>
        private class RefusingCalendar : SchedulerDetails
        {
            public JMResult Result;

            protected override void MoveSchedule(IServer targetServer, ISchedule newSchedule)
            {
                throw new JMException(Result, "Not allowed");
            }
        }

        [Theory]
        [InlineData(JMResult.UserError)]
        [InlineData(JMResult.Error)]
        public void Drag_AUserErrorWarnsAndRefreshesAnyOtherFailurePutsTheOccurrenceBack(JMResult result)
        {
            // The calendar under test is passed in through sd, so the failing MoveSchedule
            // override is the one the drop reaches.
            using (Cal c = new Cal(DateTime.Today.AddDays(1), sd: new RefusingCalendar { Result = result }))
            {
                int refreshes = 0;
                c.Sd.RefreshPressed += delegate { refreshes++; };
                Appointment app = c.At("Backup databases", 2, 0);
                Drop(c, app, 1, 1);
                Assert.Equal(new[] { "Not allowed" }, Messages);
                bool userError = result == JMResult.UserError;
                Assert.Equal(userError ? 1 : 0, refreshes);
                // A UserError keeps the dropped appointment object in the list and raises one
                // refresh. Any other result raises no refresh and removes that object.
                Assert.Equal(userError, c.Sd.Appointments.Contains(app));
                // For a failure other than UserError, exactly one Backup databases appointment
                // must stand again at its original place (start plus 2 h, resource 0), put back as
                // a different object. After a UserError none is there.
                Assert.Equal(userError ? 0 : 1, c.Sd.Appointments.Count(a => a.Subject == "Backup databases" && a.Start == c.Sc.Start.AddHours(2) && (int)a.ResourceId == 0));
            }
        }

        /// <summary>
        /// All 24 hourly cells of SQL-PROD for one day.
        /// </summary>
        private const string AllDay = "SQL-PROD 0,SQL-PROD 1,SQL-PROD 2,SQL-PROD 3,SQL-PROD 4,SQL-PROD 5,SQL-PROD 6,SQL-PROD 7,SQL-PROD 8,SQL-PROD 9,SQL-PROD 10,SQL-PROD 11,"
            + "SQL-PROD 12,SQL-PROD 13,SQL-PROD 14,SQL-PROD 15,SQL-PROD 16,SQL-PROD 17,SQL-PROD 18,SQL-PROD 19,SQL-PROD 20,SQL-PROD 21,SQL-PROD 22,SQL-PROD 23";

        /// <summary>
        /// A frame runs from (startDay, startHour) to (endDay, endHour), and the last argument
        /// picks the day of January 2030 shown. A frame from day 4 0:00 to day 2 0:00 wraps past
        /// the week's end yet leaves the shown day empty. A frame ending an hour before its own
        /// start (day 6 11:00 to day 6 10:00) fills the whole shown day.
        /// </summary>
        [Theory]
        [InlineData(3, 2, 3, 4, 2, "SQL-PROD 2,SQL-PROD 3")]
        [InlineData(3, 22, 4, 0, 2, "SQL-PROD 22,SQL-PROD 23")]
        [InlineData(2, 23, 3, 1, 2, "SQL-PROD 0")]
        [InlineData(4, 0, 2, 0, 2, "")]
        [InlineData(6, 22, 1, 2, 5, "SQL-PROD 22,SQL-PROD 23")]
        [InlineData(6, 22, 1, 2, 6, AllDay)]
        [InlineData(6, 22, 1, 2, 7, "SQL-PROD 0,SQL-PROD 1")]
        [InlineData(6, 11, 6, 10, 5, AllDay)]
        public void MaintenanceWindow_FillsTheHoursInsideAFrameOfItsServer(int startDay, int startHour, int endDay, int endHour, int january2030, string filled)
        {
            // Options.Instance is shared static state, so the frame is set before the calendar is
            // built and painted.
            Options.Instance.MaintenWindowSQL["SQL-PROD"] = new List<TimeFrame> { new TimeFrame(startDay, startHour, endDay, endHour) };
            using (Cal c = new Cal(new DateTime(2030, 1, january2030)))
            {
                List<string> cells = new List<string>();
                c.Sc.CustomDrawTimeCell += (s, e) =>
                {
                    SelectableIntervalViewInfo cell = (SelectableIntervalViewInfo)e.ObjectInfo;
                    // A cell counts as filled only when an earlier handler has already marked it
                    // Handled. Only one-hour cells are kept, which leaves other drawn intervals
                    // out.
                    if (e.Handled && cell.Interval.Duration == TimeSpan.FromHours(1)) cells.Add(cell.Resource.Caption + " " + cell.Interval.Start.Hour);
                };
                // Painting runs the CustomDrawTimeCell handlers, so the cell list is complete only
                // after this call.
                c.Paint();
                Assert.Equal(filled, string.Join(",", cells));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ServerTime_DrawsTheSeparatorBeforeTheServersColumnWhenAsked(bool show)
        {
            Options.Instance.ShowSQLTime = show;
            using (Cal c = new Cal(Y, false))
            {
                c.Sd.AddAppointmentsForServer(c.Prod);
                c.Sd.AddAppointmentsForServer(c.Test);
                List<bool> handled = new List<bool>();
                Rectangle separator = Rectangle.Empty;
                c.Sc.CustomDrawGroupSeparator += (s, e) => { handled.Add(e.Handled); separator = e.Bounds; };
                c.Paint();
                // Exactly one group separator is drawn, and its Handled flag equals the
                // ShowSQLTime option.
                Assert.Equal(new[] { show }, handled);
                ServerStorage test = c.Sd.ServerStorages[c.Test];
                // With the option on, the separator must lie horizontally within SQL-TEST's
                // storage column. With it off, it must not.
                Assert.Equal(show, test.Left <= separator.Left && test.Right >= separator.Right);
            }
        }
    }
}
