/*
 * Runs a window that puts the calendar control over the two sample servers: a button row switches
 * the view mode, picks a server for the maintenance-window editor and opens the filter dialog.
 * Each calendar event that changes what is visible redraws the visible period, while job and
 * schedule requests only write status text, so the model is never changed from the calendar. The
 * servers are built with the form and handed to the calendar once, after the view mode is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quest.JobManagement.UI;
using Quest.JobManagement.UI.Console;
using Quest.JobManagement.UI.MaintanceWindow;
using Quest.JobManagement.UI.OptionPages;

namespace JobCalendar
{
    /// <summary>Hosts the calendar over two in-memory servers, as the job manager does.</summary>
    public class MainForm : Form
    {
        private readonly SchedulerDetails m_calendar = new SchedulerDetails();
        private readonly ComboBox m_server = new ComboBox();
        /// <summary>
        /// Field initializers run before the constructor body, so the servers exist when the combo
        /// box and calendar are filled.
        /// </summary>
        private readonly List<MemServer> m_servers = Sample.Servers();

        public MainForm()
        {
            Text = "Job calendar";
            Width = 1000;
            Height = 700;
            m_calendar.Dock = DockStyle.Fill;
            m_calendar.bar1.Visible = true;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 32 };
            foreach (ShowMode mode in Enum.GetValues(typeof(ShowMode)))
            {
                // A copy per pass, so each button's delegate keeps its own mode.
                ShowMode m = mode;
                AddButton(buttons, mode.ToString(), delegate { m_calendar.ModeShow(m); m_calendar.ShowVisiblePeriod(); });
            }
            m_server.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (MemServer server in m_servers)
            {
                m_server.Items.Add(server.Name);
            }
            // Selects the first server, which needs at least one in the list.
            m_server.SelectedIndex = 0;
            buttons.Controls.Add(m_server);
            AddButton(buttons, "Maintenance window…", delegate { EditMaintenanceWindow(); });
            AddButton(buttons, "Filters and icons…", delegate { using (FilterAndIcon dialog = new FilterAndIcon()) dialog.ShowDialog(this); });
            // The filling calendar goes in before the top bar: docking lays out the bar, added
            // last, first, and the calendar takes what is left.
            Controls.Add(m_calendar);
            Controls.Add(buttons);

            m_calendar.RefreshPressed += delegate { m_calendar.ShowVisiblePeriod(); };
            m_calendar.VisibleAreaChanged += delegate { m_calendar.ShowVisiblePeriod(); };
            m_calendar.DateChanged += delegate { m_calendar.ShowVisiblePeriod(); };
            // e.App can be null, and then only the server name is shown.
            m_calendar.JobAdding += (s, e) => Status("New job on " + e.ServerName + (e.App != null ? " at " + e.App.Start : ""));
            m_calendar.JobChanging += (s, e) => Status("Edit job " + e.App.Subject);
            m_calendar.JobDeleting += (s, e) => Status("Delete job " + e.App.Subject);
            m_calendar.ScheduleChanging += (s, e) => Status("Edit schedule of " + e.App.Subject);
            m_calendar.ScheduleDeleting += (s, e) => Status("Delete schedule of " + e.App.Subject);
            m_calendar.JobStarting += (s, e) => Status("Start job " + e.App.Subject);
            m_calendar.JobStopping += (s, e) => Status("Stop job " + e.App.Subject);
            m_calendar.ShowMenu += (s, args, menu) =>
            {
                // A new item is made and added on each ShowMenu; its Click hands over the server
                // and job under the menu.
                var item = menu.CreateMenuItem("Custom", "Which job is this?");
                item.Click += (sender, job) => Status("Custom item: " + job.ServerName + " / " + job.JobName);
                menu.Items.Add(item);
            };

            m_calendar.ModeShow(ShowMode.Day);
            foreach (MemServer server in m_servers)
            {
                m_calendar.AddAppointmentsForServer(server);
            }
        }

        private void Status(string text)
        {
            m_calendar.SetStatusText(text);
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            parent.Controls.Add(button);
        }

        private void EditMaintenanceWindow()
        {
            string name = (string)m_server.SelectedItem;
            using (FrameSelectorFrm dialog = new FrameSelectorFrm())
            {
                List<TimeFrame> frames;
                // Stored frames for this server name are preloaded only when there are any.
                if (Options.Instance.MaintenWindowSQL.TryGetValue(name, out frames))
                {
                    dialog.TimeFrames = frames;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // On OK the frames are stored under the server name, saved, and a change
                    // notice is raised.
                    Options.Instance.MaintenWindowSQL[name] = dialog.TimeFrames;
                    Options.Instance.SaveOptions();
                    Options.RaiseOptionsChangedNotify(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for dialogs, clipboard
        /// and drag-and-drop.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }

    /// <summary>Two servers with a few jobs and past runs.</summary>
    public static class Sample
    {
        public static List<MemServer> Servers()
        {
            // Every schedule starts 30 days before today, so today lies in each active span; past
            // runs sit one to three days back.
            DateTime today = DateTime.Today;
            MemServer prod = new MemServer("SQL-PROD", TimeSpan.Zero);
            MemJob backup = prod.AddJob("Backup databases", TimeSpan.FromMinutes(45), true);
            backup.Description = "Full backup of all user databases";
            backup.AddSchedule("Nightly", today.AddDays(-30).AddHours(2), 0, new TimeSpan(23, 59, 0));
            MemJob sync = prod.AddJob("Sync orders", TimeSpan.FromMinutes(5), true);
            sync.Description = "Copies new orders to the warehouse";
            sync.AddSchedule("Working hours", today.AddDays(-30).AddHours(8), 30, new TimeSpan(18, 0, 0));
            prod.AddJob("Old cleanup", TimeSpan.FromMinutes(20), false).AddSchedule("Nightly", today.AddDays(-30).AddHours(23), 0, new TimeSpan(23, 59, 0));
            for (int day = 1; day <= 3; day++)
            {
                // Nightly backups of 41, 42 and 43 minutes, one for each of the last three days.
                prod.AddRun(backup, today.AddDays(-day).AddHours(2), TimeSpan.FromMinutes(40 + day), true);
            }
            prod.AddRun(sync, today.AddDays(-1).AddHours(9), TimeSpan.FromMinutes(4), true);
            // A second sync run half an hour later, which failed.
            prod.AddRun(sync, today.AddDays(-1).AddHours(9.5), TimeSpan.FromMinutes(6), false);

            // This server's clock runs 90 minutes ahead of the local one.
            MemServer test = new MemServer("SQL-TEST", TimeSpan.FromMinutes(90));
            MemJob check = test.AddJob("Check integrity", TimeSpan.FromMinutes(30), true);
            check.Description = "DBCC CHECKDB on all databases";
            check.IsExecution = true;
            check.AddSchedule("Morning", today.AddDays(-30).AddHours(6), 0, new TimeSpan(23, 59, 0));
            test.AddRun(check, today.AddDays(-1).AddHours(6), TimeSpan.FromMinutes(28), false);
            test.AddRun(check, today.AddDays(-2).AddHours(6), TimeSpan.FromMinutes(31), true);
            return new List<MemServer> { prod, test };
        }
    }
}
