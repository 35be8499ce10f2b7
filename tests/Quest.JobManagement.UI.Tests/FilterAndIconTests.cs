/*
 * Exercises the dialog that edits job-name masks for SQL jobs and for Windows tasks, and the
 * Options store that keeps them. Open seeds Options.Instance with masks from space-separated
 * strings, then shows and returns a fresh dialog. The helpers reach its private combo box,
 * buttons, views and grid by reflection. Masks print as mask/image pairs: image 1 for seeded SQL
 * masks, 2 for seeded Windows masks and 0 for typed ones. Persistence tests call Options.Reload so
 * values come back from the options file rather than from the instance in memory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quest.JobManagement.UI.MaintanceWindow;
using Quest.JobManagement.UI.OptionPages;
using Quest.JobManagement.UI.Resources;
using Xunit;

namespace Quest.JobManagement.UI.Tests
{
    public class FilterAndIconTests : UiTest
    {
        /// <summary>
        /// Looks only at fields declared on the object's runtime type, so a private field of a base
        /// class would not be found.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        private static string Text(IEnumerable<TypeJob> list) => string.Join(" ", list.Select(t => t.Mask + "/" + t.ImageIndex));

        private static FilterAndIcon Open(string sql, string win)
        {
            // Empty pieces are dropped, so an empty string seeds an empty list.
            Options.Instance.UpdateTypeJobsSql(sql.Split(' ').Where(m => m != "").Select(m => new TypeJob(m, 1)));
            Options.Instance.UpdateTypeJobsWinTask(win.Split(' ').Where(m => m != "").Select(m => new TypeJob(m, 2)));
            FilterAndIcon dlg = new FilterAndIcon();
            dlg.Show();
            return dlg;
        }

        private static void Click(FilterAndIcon dlg, string button) => Field<Button>(dlg, button).PerformClick();

        private static void AddMask(FilterAndIcon dlg, string mask)
        {
            Click(dlg, "btnAdd");
            // The text goes into the editing control of the cell that Add began editing, in
            // whichever view the combo selects; index 0 is the SQL view.
            Grid(Field<ComboBox>(dlg, "m_comboBox").SelectedIndex == 0 ? Sql(dlg) : Win(dlg)).EditingControl.Text = mask;
        }

        /// <summary>
        /// The field is read through the SQL view type; the Windows view is passed here as well,
        /// since it converts to that type.
        /// </summary>
        private static DataGridView Grid(SelectFilterAndIconSQL view) =>
            (DataGridView)typeof(SelectFilterAndIconSQL).GetField("m_grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);

        // How often Options.OptionsChanged is raised during the action.
        private static int Notices(Action action)
        {
            int raised = 0;
            EventHandler count = (s, e) => raised++;
            Options.OptionsChanged += count;
            // Removing the handler in finally keeps the static subscription from outliving an
            // action that throws.
            try { action(); }
            finally { Options.OptionsChanged -= count; }
            return raised;
        }

        private static SelectFilterAndIconSQL Sql(FilterAndIcon dlg) => Field<SelectFilterAndIconSQL>(dlg, "m_selectFilterAndIcon");
        private static SelectFilterAndIconWIN Win(FilterAndIcon dlg) => Field<SelectFilterAndIconWIN>(dlg, "m_selectFilterAndIconDer");

        [Fact]
        public void OK_stores_masks_of_both_views_saves_and_notifies()
        {
            Assert.Equal(1, Notices(() =>
            {
                using (FilterAndIcon dlg = Open("", ""))
                {
                    AddMask(dlg, "Backup*");
                    Field<ComboBox>(dlg, "m_comboBox").SelectedIndex = 1;
                    AddMask(dlg, "Task*");
                    Click(dlg, "btnOK");
                    Assert.Equal(DialogResult.OK, dlg.DialogResult);
                }
            }));
            // Reload reads the file back, so the masks checked next are the ones that OK saved,
            // with image 0 for those that were typed.
            Options.Reload();
            Assert.Equal("Backup*/0", Text(Options.Instance.TypeJobsSql));
            Assert.Equal("Task*/0", Text(Options.Instance.TypeJobsWinTask));
        }

        [Fact]
        public void SaveOptions_is_read_back_by_the_next_Instance()
        {
            Options.Instance.UpdateTypeJobsSql(new[] { new TypeJob("Backup*", 2), new TypeJob("Sync*", 0) });
            Options.Instance.UpdateTypeJobsWinTask(new[] { new TypeJob("Task*", 3) });
            // TimeFrame takes start day, start hour, end day, end hour, as the expected strings
            // show: (6, 22, 0, 2) prints Start (Day: 6; Hour: 22); End (Day: 0; Hour: 2).
            Options.Instance.MaintenWindowSQL["SQL-PROD"] = new List<TimeFrame> { new TimeFrame(6, 22, 0, 2), new TimeFrame(2, 3, 2, 6) };
            Options.Instance.MaxAppointmentsCount = 7;
            Options.Instance.SaveOptions();
            Options.Reload();

            Options o = Options.Instance;
            Assert.Equal("Backup*/2 Sync*/0", Text(o.TypeJobsSql));
            Assert.Equal("Task*/3", Text(o.TypeJobsWinTask));
            Assert.Equal("SQL-PROD", o.MaintenWindowSQL.Keys.Single());
            Assert.Equal(new[] { "Start (Day: 6; Hour: 22); End (Day: 0; Hour: 2)", "Start (Day: 2; Hour: 3); End (Day: 2; Hour: 6)" },
                o.MaintenWindowSQL["SQL-PROD"].Select(f => f.ToString()));
            Assert.Equal(7, o.MaxAppointmentsCount);
        }

        [Fact]
        public void Unreadable_file_gives_the_defaults()
        {
            // Truncated XML gives a file that fails to parse; Reload then yields empty lists and
            // the default limit of 1000.
            File.WriteAllText(Options.FilePath, "<Options><TypeJobsSql>");
            Options.Reload();
            Assert.Empty(Options.Instance.TypeJobsSql);
            Assert.Empty(Options.Instance.MaintenWindowSQL);
            Assert.Equal(1000, Options.Instance.MaxAppointmentsCount);
        }

        [Fact]
        public void Combo_switches_view_and_caption()
        {
            using (FilterAndIcon dlg = Open("", ""))
            {
                ComboBox combo = Field<ComboBox>(dlg, "m_comboBox");
                Assert.Equal(2, combo.Items.Count);
                // Index 1 comes first, so both switches are checked: to the Windows view and back
                // to the SQL view.
                foreach (int index in new[] { 1, 0 })
                {
                    combo.SelectedIndex = index;
                    Assert.Equal(index == 0, Sql(dlg).Visible);
                    Assert.Equal(index == 1, Win(dlg).Visible);
                    Assert.Equal(index == 0 ? Resource.lblCaptionSql : Resource.lblCaptionWin, Field<Label>(dlg, "lblCaption").Text);
                }
            }
        }

        [Fact]
        public void Add_and_Delete_act_on_the_view_shown()
        {
            using (FilterAndIcon dlg = Open("A*", "W*"))
            {
                // With the Windows view selected, the new mask is appended after W*, Delete then
                // removes it, and the SQL list keeps A*.
                Field<ComboBox>(dlg, "m_comboBox").SelectedIndex = 1;
                AddMask(dlg, "New*");
                Assert.Equal("W*/2 New*/0", Text(Win(dlg).TypeJobsWin));
                Click(dlg, "btnDelete");
                Assert.Equal("W*/2", Text(Win(dlg).TypeJobsWin));
                Assert.Equal("A*/1", Text(Sql(dlg).TypeJobs));
            }
        }

        [Fact]
        public void Delete_with_nothing_selected_does_nothing()
        {
            using (FilterAndIcon dlg = Open("A* B*", ""))
            {
                Grid(Sql(dlg)).ClearSelection();
                Click(dlg, "btnDelete");
                Assert.Equal("A*/1 B*/1", Text(Sql(dlg).TypeJobs));
            }
        }

        [Fact]
        public void Cancel_changes_nothing()
        {
            // No notice, an unchanged instance and no options file together show that Cancel
            // neither applied nor saved the typed mask.
            Assert.Equal(0, Notices(() =>
            {
                using (FilterAndIcon dlg = Open("A*", ""))
                {
                    AddMask(dlg, "New*");
                    Click(dlg, "btnCancel");
                    Assert.Equal(DialogResult.Cancel, dlg.DialogResult);
                }
            }));
            Assert.Equal("A*/1", Text(Options.Instance.TypeJobsSql));
            Assert.False(File.Exists(Options.FilePath));
        }

        [Fact]
        public void F1_shows_the_Job_Options_help_topic()
        {
            using (FilterAndIcon dlg = new FilterAndIcon())
            {
                // OnHelpRequested is protected on Control, so it is invoked by reflection as F1
                // would raise it; exactly one topic must be shown, and its name starts with
                // Job_Options.
                typeof(Control).GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dlg, new object[] { new HelpEventArgs(Point.Empty) });
                Assert.StartsWith(HelpTopics.Job_Options.ToString(), Assert.Single(HelpTopicsShown));
            }
        }
    }
}
