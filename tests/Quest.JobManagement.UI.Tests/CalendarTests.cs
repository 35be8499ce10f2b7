/*
 * Drives the job calendar control inside a shown WinForms form and checks what it loads, clears,
 * shows and raises. Cal builds the host with the scheduler in Day view at a given day and, unless
 * told not to, loads the two sample servers. It also offers mouse, paint and reflection helpers
 * for members that have no public path. Each test wraps one Cal in a using block so the form is
 * disposed at the end. Options.Instance values that must shape the first load are set before the
 * Cal is built, and values meant only for later calls are set after it. Appointment kinds are told
 * apart by LabelId, and Kinds treats labels 1 and 2 as runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraScheduler;
using JobCalendar;
using Quest.JobManagement.UI.Console;
using Res = Quest.JobManagement.UI.Resources.Resource;
using Xunit;

namespace Quest.JobManagement.UI.Tests
{
    /// <summary>
    /// The calendar hosted as the example does (a shown form, the Day view, Sample.Servers() loaded),
    /// the user's mouse on it, and reflection for what a user reaches with no public path.
    /// </summary>
    internal sealed class Cal : IDisposable
    {
        /// <summary>
        /// Yesterday at midnight, computed once for the whole test run; most tests show and load
        /// this day.
        /// </summary>
        public static readonly DateTime Y = DateTime.Today.AddDays(-1);
        public readonly Form Form;
        public readonly SchedulerDetails Sd;
        public readonly MemServer Prod, Test;

        /// <summary>
        /// The form is shown first, so the scheduler already has a window handle when the view mode
        /// and start day are set. The servers are loaded last, Prod then Test, into the day already
        /// shown. Passing load as false leaves both servers unloaded so a test can change one
        /// first. A smaller height makes the day taller than the view, so it can scroll.
        /// </summary>
        public Cal(DateTime day, bool load = true, SchedulerDetails sd = null, int height = 600)
        {
            // The sample list is taken by position: index 0 is SQL-PROD and index 1 is SQL-TEST,
            // as the load test asserts.
            List<MemServer> servers = Sample.Servers();
            Prod = servers[0];
            Test = servers[1];
            Form = new Form { Width = 1000, Height = height };
            Sd = sd ?? new SchedulerDetails();
            Sd.Dock = DockStyle.Fill;
            Form.Controls.Add(Sd);
            Form.Show();
            Sd.ModeShow(ShowMode.Day);
            Sd.Scheduler.Start = day;
            if (load)
            {
                Sd.AddAppointmentsForServer(Prod);
                Sd.AddAppointmentsForServer(Test);
            }
        }

        public SchedulerControl Sc { get { return Sd.Scheduler; } }

        /// <summary>
        /// Finds the one appointment with this subject and label that starts the given number of
        /// hours after the shown day's start, and Single throws when none or several match. For
        /// example, At("Backup databases", 2, 0) is the label-0 occurrence at 02:00.
        /// </summary>
        public Appointment At(string subject, double hours, int label)
        {
            return Sd.Appointments.Single(a => a.Subject == subject && a.LabelId == label && a.Start == Sc.Start.AddHours(hours));
        }

        /// <summary>
        /// Uses the layout the active view has computed, so the appointment must currently be laid
        /// out or First throws. A box at X 100 with width 50 gives a centre X of 125.
        /// </summary>
        public Point Center(Appointment app)
        {
            Rectangle r = Sc.ActiveView.ViewInfo.AppointmentViewInfos.First(v => v.Appointment == app).Bounds;
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>
        /// Calls the scheduler's protected handler by name through Call, with one click and no
        /// wheel delta, at p in client coordinates.
        /// </summary>
        public void Mouse(string method, MouseButtons button, Point p)
        {
            Call(Sc, method, new MouseEventArgs(button, 1, p.X, p.Y, 0));
        }

        /// <summary>Right-click with the pointer there; gives the menu that the control shows.</summary>
        public ContextMenuStrip RightClick(Point p)
        {
            // Puts the real screen cursor on the same point that the event arguments carry, so
            // both sources of the pointer position agree.
            Cursor.Position = Sc.PointToScreen(p);
            Mouse("OnMouseDown", MouseButtons.Right, p);
            Mouse("OnMouseUp", MouseButtons.Right, p);
            // After the button comes up, the shown menu is read from the control's private popup
            // field.
            return ((DevExpress.XtraBars.PopupMenu)Get(Sd, "popupMenuDevX123")).ContextMenuStrip;
        }

        public void Paint()
        {
            // Drawing into a throwaway bitmap makes the control lay out and paint without reaching
            // the screen; the bitmap is disposed at once.
            using (Bitmap bmp = new Bitmap(Sc.Width, Sc.Height)) Sc.DrawToBitmap(bmp, new Rectangle(Point.Empty, Sc.Size));
        }

        public static void PerformClick(Control parent, object tag)
        {
            // Matches the single direct child button by Tag; the static Equals compares boxed enum
            // tags by value and accepts a null tag.
            parent.Controls.OfType<Button>().Single(b => Equals(b.Tag, tag)).PerformClick();
        }

        public static object Get(object o, string name)
        {
            // Walks from the runtime type up the base chain, because a lookup on a derived type
            // does not return a private field declared on a base class.
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f.GetValue(o);
            }
        }

        public static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                // DeclaredOnly limits each lookup to one class, so the most derived declaration of
                // the name is the one that gets invoked.
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (m == null) continue;
                // Reflection wraps whatever the target throws in TargetInvocationException;
                // rethrowing the inner exception lets tests see the original exception type.
                try { return m.Invoke(o, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
        }

        /// <summary>Subject and kind (R a run, S a schedule's occurrence) of every appointment held.</summary>
        public string Kinds()
        {
            // Every label other than 1 and 2 maps to /S, so a label-6 Sync orders appointment
            // reads Sync orders/S. Duplicates collapse, and ordinal sorting gives one fixed order
            // that tests can compare as a string.
            return string.Join(",", Sd.Appointments.Select(a => a.Subject + (a.LabelId == 1 || a.LabelId == 2 ? "/R" : "/S")).Distinct().OrderBy(k => k, StringComparer.Ordinal));
        }

        public void Dispose()
        {
            // Disposing the form also disposes its child controls, the calendar among them.
            Form.Dispose();
        }
    }

    /// <summary>The job calendar loads, clears, switches views and navigates.</summary>
    public class CalendarTests : UiTest
    {
        private static readonly DateTime Y = Cal.Y;
        /// <summary>
        /// Kinds output when every job of both sample servers shows runs and schedule occurrences
        /// and no disabled job is loaded; the deleteDisabled case expects to return to exactly
        /// this.
        /// </summary>
        private const string All = "Backup databases/R,Backup databases/S,Check integrity/R,Check integrity/S,Sync orders/R,Sync orders/S";

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Load_ShowsEachServersSchedulesAndRunsInItsColumn(bool showDisabled)
        {
            // Set before the Cal is built so the first load already honours it; Old cleanup
            // appears in the day only when disabled jobs are shown.
            Options.Instance.ShowDisabledJobs = showDisabled;
            using (Cal c = new Cal(Y))
            {
                Assert.Equal(new[] { "SQL-PROD", "SQL-TEST" }, c.Sd.LoadedServers.Select(s => s.Name));
                Assert.Equal(new[] { "SQL-PROD", "SQL-TEST" }, c.Sd.Storage.Resources.Items.Select(r => r.Caption));
                // Only the shown day's appointments are compared; the subject:label pairs are
                // deduplicated and sorted ordinally so the expectation is one fixed string, and in
                // both cases ten of them carry label 6.
                List<Appointment> day = c.Sd.Appointments.Where(a => a.Start.Date == Y).ToList();
                Assert.Equal("Backup databases:0,Backup databases:1,Check integrity:0,Check integrity:2," + (showDisabled ? "Old cleanup:0," : "")
                    + "Sync orders:0,Sync orders:1,Sync orders:2,Sync orders:6",
                    string.Join(",", day.Select(a => a.Subject + ":" + a.LabelId).Distinct().OrderBy(k => k, StringComparer.Ordinal)));
                Assert.Equal(10, day.Count(a => a.LabelId == 6));
                // Each appointment's Location must name the server that owns its resource id,
                // looked up through the server storages.
                Assert.All(c.Sd.Appointments, a => Assert.Equal(c.Sd.ServerStorages.GetStorageByResurceId((int)a.ResourceId).Server.Name, a.Location));
                string description = c.At("Backup databases", 2, 0).Description;
                Assert.Contains("Daily at", description);
                Assert.Contains("Full backup of all user databases", description);
            }
        }

        /// <summary>
        /// An offset of 90 minutes prints as +1:30 and one of -5 prints as -0:05; a zero offset, or
        /// ShowSQLTime turned off, leaves the bare server name.
        /// </summary>
        [Theory]
        [InlineData(90, true, "SQL-TEST (+1:30)")]
        [InlineData(-5, true, "SQL-TEST (-0:05)")]
        [InlineData(0, true, "SQL-TEST")]
        [InlineData(90, false, "SQL-TEST")]
        public void Caption_ShowsTheServersClockOffsetWhenAsked(int minutes, bool showSqlTime, string caption)
        {
            using (Cal c = new Cal(Y, false))
            {
                // Only Test is loaded, after its clock offset is set, so resource 0 is SQL-TEST.
                c.Test.ClockOffset = TimeSpan.FromMinutes(minutes);
                c.Sd.AddAppointmentsForServer(c.Test);
                Options.Instance.ShowSQLTime = showSqlTime;
                Options.RaiseOptionsChangedNotify(this, EventArgs.Empty);
                c.Paint();
                // The caption is set by a WinForms timer, so the loop pumps messages for at most
                // 200 passes of 10 ms, about two seconds, until the timer stops and its tick has
                // run on this thread.
                System.Windows.Forms.Timer timer = (System.Windows.Forms.Timer)Cal.Get(c.Sd, "m_setCaptionForServerTimer");
                for (int i = 0; i < 200 && timer.Enabled; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.Equal(caption, c.Sd.Storage.Resources.Items[0].Caption);
            }
        }

        [Theory]
        [InlineData(DialogResult.No, 2)]
        [InlineData(DialogResult.Yes, 17)]
        public void MaxAppointmentsCount_AsksOnceAndNoStopsTheLoad(DialogResult answer, int loaded)
        {
            // Prod alone has more than 2 appointments on the day, so the single question comes
            // during its load. No raises StopReading, the loop then skips Test, and 2 appointments
            // of the day remain. Yes loads all 17 without asking again.
            Options.Instance.MaxAppointmentsCount = 2;
            Answer = answer;
            using (Cal c = new Cal(Y, false))
            {
                int stops = 0;
                c.Sd.StopReading += delegate { stops++; };
                foreach (IServer server in new IServer[] { c.Prod, c.Test })
                {
                    if (stops == 0) c.Sd.AddAppointmentsForServer(server);
                }
                Assert.Equal(new[] { Res.queMaxJobCount }, Messages);
                Assert.Equal(answer == DialogResult.No ? 1 : 0, stops);
                Assert.Equal(loaded, c.Sd.Appointments.Count(a => a.Start.Date == Y));
            }
        }

        [Fact]
        public void ShowVisiblePeriod_ReloadsEveryServerForTheShownDay()
        {
            using (Cal c = new Cal(Y))
            {
                int count = c.Sd.Appointments.Count;
                // ShowVisiblePeriod reloads every loaded server for tomorrow: all schedule
                // occurrences (labels 0 and 6) must fall on that day, Check integrity has exactly
                // one of them, and the total count matches the one from yesterday's load.
                c.Sc.Start = DateTime.Today.AddDays(1);
                c.Sd.ShowVisiblePeriod();
                List<Appointment> schedules = c.Sd.Appointments.Where(a => a.LabelId == 0 || a.LabelId == 6).ToList();
                Assert.All(schedules, a => Assert.Equal(DateTime.Today.AddDays(1), a.Start.Date));
                Assert.Single(schedules, a => a.Subject == "Check integrity");
                Assert.Equal(count, c.Sd.Appointments.Count);
            }
        }

        /// <summary>
        /// Prod owns Backup databases and Sync orders and Test owns Check integrity, so removing
        /// Prod's appointments leaves only Check integrity. Deleting the job or its single schedule
        /// drops Sync orders' schedule occurrences but keeps its runs, and deleting its history
        /// does the reverse.
        /// </summary>
        [Theory]
        [InlineData("server", "Check integrity/R,Check integrity/S")]
        [InlineData("clear", "Check integrity/R,Check integrity/S")]
        [InlineData("job", "Backup databases/R,Backup databases/S,Check integrity/R,Check integrity/S,Sync orders/R")]
        [InlineData("schedule", "Backup databases/R,Backup databases/S,Check integrity/R,Check integrity/S,Sync orders/R")]
        [InlineData("history", "Backup databases/R,Backup databases/S,Check integrity/R,Check integrity/S,Sync orders/S")]
        [InlineData("addDisabled", "Backup databases/R,Backup databases/S,Check integrity/R,Check integrity/S,Old cleanup/S,Sync orders/R,Sync orders/S")]
        [InlineData("deleteDisabled", All)]
        [InlineData("storage", "Backup databases/R,Backup databases/S,Sync orders/R,Sync orders/S")]
        public void ClearingAndDeleting_RemoveWhatTheyNameOnly(string action, string left)
        {
            using (Cal c = new Cal(Y))
            {
                IJob sync = c.Prod.Jobs["Sync orders"];
                // Turned on only after the load, so Old cleanup enters the calendar only through
                // AddAppointmentsForDisabledJobs.
                Options.Instance.ShowDisabledJobs = true;
                switch (action)
                {
                    case "server": c.Sd.DeleteAppointmentsForServer(c.Prod); break;
                    case "clear": c.Sd.ClearAppointmentsForServer(c.Prod); break;
                    case "job": c.Sd.DeleteAppointmentsForJob(sync); break;
                    case "schedule": c.Sd.DeleteAppointmentsForSchedule(sync.Schedules.Single()); break;
                    case "history": c.Sd.DeleteAppointmentsForJobHistory(c.Prod.Histories["Sync orders"]); break;
                    case "addDisabled": c.Sd.AddAppointmentsForDisabledJobs(c.Prod); break;
                    case "deleteDisabled":
                        c.Sd.AddAppointmentsForDisabledJobs(c.Prod);
                        c.Sd.DeleteAppoinmentsForDisabledJobs(c.Prod);
                        break;
                    case "storage":
                        // The appointments are deleted before the storage; afterwards only
                        // SQL-PROD and a single resource remain.
                        c.Sd.DeleteAppointmentsForServer(c.Test);
                        c.Sd.DeleteStorageForServer(c.Test);
                        Assert.Equal(new[] { "SQL-PROD" }, c.Sd.LoadedServers.Select(s => s.Name));
                        Assert.Equal(1, c.Sd.Storage.Resources.Count);
                        break;
                }
                Assert.Equal(left, c.Kinds());
            }
        }

        [Theory]
        [InlineData("Remove")]
        [InlineData("Delete")]
        [InlineData("Clear")]
        public void DeletionGate_KeepsAppointmentsThatTheControlDidNotDelete(string way)
        {
            // Removing through the storage collection, deleting the appointment itself and
            // clearing the collection all go around the control's own delete methods, and each
            // must leave the count and this appointment in place.
            using (Cal c = new Cal(Y))
            {
                int count = c.Sd.Appointments.Count;
                Appointment app = c.At("Backup databases", 2, 0);
                if (way == "Remove") c.Sd.Storage.Appointments.Remove(app);
                else if (way == "Delete") app.Delete();
                else c.Sd.Storage.Appointments.Clear();
                Assert.Equal(count, c.Sd.Appointments.Count);
                Assert.Contains(app, c.Sd.Appointments);
            }
        }

        /// <summary>
        /// 2030-01-02 is a Wednesday. The work week starts on Monday 2029-12-31 and spans 5 days,
        /// while the week and the five-week month grid both start on Sunday 2029-12-30.
        /// </summary>
        [Theory]
        [InlineData(ShowMode.Day, "2030-01-02", 1)]
        [InlineData(ShowMode.WorkWeek, "2029-12-31", 5)]
        [InlineData(ShowMode.Week, "2029-12-30", 7)]
        [InlineData(ShowMode.Month, "2029-12-30", 35)]
        public void ModeShow_SwitchesTheViewAndWhatItShows(ShowMode mode, string first, int days)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // en-US starts the week on Sunday, which fixes where Week and Month begin; the
            // caller's culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                using (Cal c = new Cal(new DateTime(2030, 1, 2)))
                {
                    c.Sd.ModeShow(mode);
                    TimeIntervalCollection shown = c.Sc.ActiveView.GetVisibleIntervals();
                    Assert.Equal(DateTime.Parse(first, CultureInfo.InvariantCulture), shown.Start);
                    Assert.Equal(days, (shown.End - shown.Start).TotalDays);
                    // The navigator and the zoomer are shown only in Day view.
                    Assert.Equal(mode == ShowMode.Day, ((Control)Cal.Get(c.Sd, "navigator1")).Visible);
                    Assert.Equal(mode == ShowMode.Day, ((Control)Cal.Get(c.Sd, "zoomer1")).Visible);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Left and Right move the start one day and raise DateChanged once, and Refresh raises
        /// only RefreshPressed. Bottom from 00:00 and Top from 02:00 both end with the top row at
        /// 01:00, one hour per click. Top at 00:00 stays where it is.
        /// </summary>
        [Theory]
        [InlineData(Navigator.Buttons.Left, 0, -1, 0, 1, 0)]
        [InlineData(Navigator.Buttons.Right, 0, 1, 0, 1, 0)]
        [InlineData(Navigator.Buttons.Refresh, 0, 0, 0, 0, 1)]
        [InlineData(Navigator.Buttons.Bottom, 0, 0, 1, 0, 0)]
        [InlineData(Navigator.Buttons.Top, 2, 0, 1, 0, 0)]
        [InlineData(Navigator.Buttons.Top, 0, 0, 0, 0, 0)]
        public void Navigator_MovesADayScrollsAStepOrRefreshes(Navigator.Buttons button, int top, int days, int topAfter, int dateChanged, int refreshed)
        {
            // A 400-pixel form keeps the day taller than the view, so the scroll buttons have room
            // to move the top row.
            using (Cal c = new Cal(Y, height: 400))
            {
                int changes = 0, refreshes = 0;
                c.Sd.DateChanged += delegate { changes++; };
                c.Sd.RefreshPressed += delegate { refreshes++; };
                c.Sc.DayView.TopRowTime = TimeSpan.FromHours(top);
                Cal.PerformClick((Control)Cal.Get(c.Sd, "navigator1"), button);
                Assert.Equal(Y.AddDays(days), c.Sc.Start);
                Assert.Equal(TimeSpan.FromHours(topAfter), c.Sc.DayView.TopRowTime);
                Assert.Equal(dateChanged, changes);
                Assert.Equal(refreshed, refreshes);
            }
        }

        /// <summary>
        /// Zooming in to 30 minutes leaves no label-6 appointment and 21 label-0 Sync orders
        /// occurrences; zooming back out to 60 brings back the 10 label-6 appointments.
        /// </summary>
        [Fact]
        public void Zoomer_StepsTheScaleAndReloadsTheOccurrences()
        {
            using (Cal c = new Cal(Y))
            {
                Control zoomer = (Control)Cal.Get(c.Sd, "zoomer1");
                Cal.PerformClick(zoomer, Zoomer.Direction.In);
                Assert.Equal(TimeSpan.FromMinutes(30), c.Sc.DayView.TimeScale);
                Assert.Equal(21, c.Sd.Appointments.Count(a => a.Subject == "Sync orders" && a.LabelId == 0));
                Assert.DoesNotContain(c.Sd.Appointments, a => a.LabelId == 6);
                Cal.PerformClick(zoomer, Zoomer.Direction.Out);
                Assert.Equal(TimeSpan.FromMinutes(60), c.Sc.DayView.TimeScale);
                Assert.Equal(10, c.Sd.Appointments.Count(a => a.LabelId == 6));
            }
        }

        [Fact]
        public void Zoom_StepsAlongTheLadderFrom60To1AndStopsAtItsEnds()
        {
            using (Cal c = new Cal(Y))
            {
                List<double> scales = new List<double>();
                // Six steps in from 60 minutes pass 30, 15, 10, 5 and 1, and the sixth step stays
                // at 1; six steps out climb back to 60, and the last step stays there.
                for (int i = 0; i < 12; i++)
                {
                    if (i < 6) c.Sd.ZoomIn();
                    else c.Sd.ZoomOut();
                    scales.Add(c.Sc.DayView.TimeScale.TotalMinutes);
                }
                Assert.Equal(new double[] { 30, 15, 10, 5, 1, 1, 5, 10, 15, 30, 60, 60 }, scales);
            }
        }

        [Fact]
        public void ZoomFullDay_ShowsTheWholeDayHourByHour()
        {
            using (Cal c = new Cal(Y))
            {
                // Starts from a 15-minute scale showing 06:00 to 12:00, so every value that
                // ZoomFullDay sets differs from the starting state.
                c.Sc.DayView.TimeScale = TimeSpan.FromMinutes(15);
                c.Sc.DayView.VisibleTime.Start = TimeSpan.FromHours(6);
                c.Sc.DayView.VisibleTime.Duration = TimeSpan.FromHours(6);
                c.Sd.ZoomFullDay();
                Assert.Equal(TimeSpan.FromHours(1), c.Sc.DayView.TimeScale);
                Assert.Equal(TimeSpan.Zero, c.Sc.DayView.VisibleTime.Start);
                Assert.Equal(TimeSpan.FromDays(1), c.Sc.DayView.VisibleTime.End);
            }
        }

        [Fact]
        public void PageDownAndPageUp_MoveTheFirstVisibleRow()
        {
            // The short form leaves room for PageDown to move the top row past midnight, and
            // PageUp brings it back to 00:00.
            using (Cal c = new Cal(Y, height: 400))
            {
                c.Sd.PageDown();
                Assert.True(c.Sc.DayView.TopRowTime > TimeSpan.Zero);
                c.Sd.PageUp();
                Assert.Equal(TimeSpan.Zero, c.Sc.DayView.TopRowTime);
            }
        }

        [Fact]
        public void VisibleIntervalAndOptionsChanges_AskTheHostToReload()
        {
            using (Cal c = new Cal(Y))
            {
                int areas = 0, refreshes = 0;
                c.Sd.VisibleAreaChanged += delegate { areas++; };
                c.Sd.RefreshPressed += delegate { refreshes++; };
                // Moving Start is expected to raise only VisibleAreaChanged, and the options
                // notice only RefreshPressed, each once.
                c.Sc.Start = DateTime.Today;
                Options.RaiseOptionsChangedNotify(this, EventArgs.Empty);
                Assert.Equal(1, areas);
                Assert.Equal(1, refreshes);
            }
        }

        [Fact]
        public void StatusBar_ShowsTheTextInTheActiveOrInactiveFont()
        {
            // Built without loading, since only the status bar item, read from its private field,
            // is checked.
            using (Cal c = new Cal(Y, false))
            {
                DevExpress.XtraBars.BarStaticItem status = (DevExpress.XtraBars.BarStaticItem)Cal.Get(c.Sd, "bsiStatus");
                c.Sd.SetStatusText("Loading SQL-PROD");
                c.Sd.SetStatusFont(true);
                Assert.Equal("Loading SQL-PROD", status.Caption);
                Assert.True(status.OwnFont.Bold);
                c.Sd.SetStatusFont(false);
                Assert.False(status.OwnFont.Bold);
            }
        }

        [Fact]
        public void SchedulerHelper_GivesTheServersScheduleOccurrencesOfTheDate()
        {
            // The Cal starts at today, so the assertion shows that setting the helper's DateTime
            // to yesterday moves the scheduler's Start there. The 12 results are Prod's schedule
            // occurrences on that date, from its two jobs only.
            using (Cal c = new Cal(DateTime.Today))
            {
                SchedulerHelper helper = new SchedulerHelper(c.Sd) { Server = c.Prod, DateTime = Y };
                IList<IJMAppointment> apps = helper.GetAppointments();
                Assert.Equal(Y, c.Sc.Start);
                Assert.Equal(12, apps.Count);
                Assert.All(apps, a => Assert.Contains(a.Subject, new[] { "Backup databases", "Sync orders" }));
                Assert.All(apps, a => Assert.Equal(Y, a.Start.Date));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RunDescription_HasTheAverageDurationRightAfterTheLastOccurrence(bool unite)
        {
            // Set before loading because it shapes the run description. The line after the
            // last-occurrence line holds the average duration 00:42:00 when runs are united and is
            // empty otherwise, and only united descriptions open with the series line.
            Options.Instance.IsUniteAppointments = unite;
            using (Cal c = new Cal(Y))
            {
                string[] lines = c.At("Backup databases", 2, 1).Description.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                int last = Array.FindIndex(lines, l => l.StartsWith(Res.strLastOcc));
                Assert.True(last > 0);
                Assert.Equal(unite ? Res.strAvgDur + "00:42:00" : "", lines[last + 1]);
                Assert.Equal(unite, lines[0] == Res.strSerApp);
            }
        }

        [Theory]
        [InlineData(false, -1, 26, false, true, true)]
        [InlineData(false, -1, 2, false, true, false)]
        [InlineData(false, 23, 2, false, false, true)]
        [InlineData(false, -3, 2, false, false, false)]
        [InlineData(true, -1, 26, true, false, false)]
        [InlineData(true, -1, 2, false, false, false)]
        public void Run_IsClippedToTheShownDayOrMadeAllDay(bool allDayOption, double hour, double hours, bool allDay, bool clipStart, bool clipEnd)
        {
            // The run spans yesterday plus hour to start plus hours. With the option off, 23:00
            // the day before for 26 hours reaches into tomorrow, so the start becomes yesterday
            // 00:00:00.001 and the end tomorrow minus 2 ms; a run from 21:00 to 23:00 the day
            // before keeps its times. With the option on, the 26-hour run becomes all-day and
            // keeps its times.
            Options.Instance.IsShowAllDayApp = allDayOption;
            using (Cal c = new Cal(Y, false))
            {
                DateTime start = Y.AddHours(hour), end = start.AddHours(hours);
                // The run is added to Prod before the load, and its appointment is read back from
                // the last execution in the job's history.
                c.Prod.AddRun((MemJob)c.Prod.Jobs["Backup databases"], start, TimeSpan.FromHours(hours), true);
                c.Sd.AddAppointmentsForServer(c.Prod);
                Appointment app = (Appointment)c.Prod.Histories["Backup databases"].Executes.Last().Appointment;
                Assert.Equal(allDay, app.AllDay);
                Assert.Equal(clipStart ? Y.AddMilliseconds(1) : start, app.Start);
                Assert.Equal(clipEnd ? Y.AddDays(1).AddMilliseconds(-2) : end, app.End);
            }
        }

        [Theory]
        [InlineData(true, true, CheckState.Checked, 4)]
        [InlineData(true, false, CheckState.Unchecked, 5)]
        [InlineData(false, true, CheckState.Unchecked, 5)]
        public void RunSeries_MergesTheDaysRunsOfAJobAndKeepsWhetherAllSucceeded(bool first, bool second, CheckState state, int image)
        {
            using (Cal c = new Cal(Y, false))
            {
                // A server outside the sample list is registered directly, and the private
                // AddAppointmentsForJobHistory is called with its resource id, so only this job's
                // runs are shown. Runs at 9:00 for 4 minutes and at 9:30 for 6 minutes merge into
                // one label-6 appointment from 9:00 to 9:36. Its state is Checked with image index
                // 4 only when both runs pass true; otherwise it is Unchecked with 5.
                MemServer server = new MemServer("SQL-DEV", TimeSpan.Zero);
                MemJob job = server.AddJob("Reindex", TimeSpan.FromMinutes(5), true);
                server.AddRun(job, Y.AddHours(9), TimeSpan.FromMinutes(4), first);
                server.AddRun(job, Y.AddHours(9.5), TimeSpan.FromMinutes(6), second);
                int resource = c.Sd.ServerStorages.Add(server);
                Cal.Call(c.Sd, "AddAppointmentsForJobHistory", server.Histories["Reindex"], resource);
                Appointment series = c.Sd.Appointments.Single();
                Assert.Equal(6, series.LabelId);
                Assert.Equal(state, ((AppointmentContainer)series.Tag).State);
                Assert.Equal(image, c.Sc.ActiveView.ViewInfo.AppointmentViewInfos.Single().ImageInfoList.Single().ImageIndex);
                Assert.Equal(Y.AddHours(9), series.Start);
                Assert.Equal(Y.AddHours(9.5).AddMinutes(6), series.End);
            }
        }
    }
}
