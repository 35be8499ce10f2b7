/*
 * Tests two library controls without the UI test fixture: the SQL authentication panel and the job
 * menu that wraps a DevExpress popup. Panel tests find child boxes by control name and call
 * protected key handlers by reflection. Menu tests build a popup of standard bar items and wrap it
 * in a Menu for one job or a list of jobs. They then add custom items and separators and show the
 * popup to click or inspect the generated context-menu entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Quest.JobManagement.UI.Console;
using Quest.JobManagement.UI.Console.JMMenu;
using Quest.JobManagement.UI.Controls;
using Xunit;
using JMMenuT = Quest.JobManagement.UI.Console.JMMenu.Menu;

namespace Quest.JobManagement.UI.Tests
{
    public class LibraryControlsTests
    {
        // ---- Controls/UCSQLAuthentication ----

        private static Control Box(UCSQLAuthentication panel, string name)
        {
            // The string indexer searches the panel's direct children by Name and returns null
            // when none matches.
            return panel.Controls[name];
        }

        [Fact]
        public void Authentication_SwitchKeepsLoginAsideClearsPasswordAndTogglesBoxes()
        {
            // The panel is hosted on a shown form before the Enabled state of its boxes is
            // checked.
            using (Form form = new Form())
            {
                UCSQLAuthentication panel = new UCSQLAuthentication();
                form.Controls.Add(panel);
                form.Show();
                int loginChanged = 0;
                panel.LoginChanged += delegate { loginChanged++; };

                panel.LoginName = "saved";
                panel.IsWinAuthentication = false;
                Assert.Equal("saved", panel.LoginName);
                Assert.True(Box(panel, "txtLoginName").Enabled && Box(panel, "txtPassword").Enabled && Box(panel, "chkAlwaysPromtForLogin").Enabled);
                Box(panel, "txtLoginName").Text = "sa";
                Assert.True(loginChanged > 0);
                panel.Password = "secret";

                // Switching to Windows mode empties the login and password and disables all three
                // boxes. Switching back restores the login typed earlier, sa, but the password
                // stays empty.
                panel.IsWinAuthentication = true;
                Assert.Equal("", panel.LoginName);
                Assert.Equal("", panel.Password);
                Assert.False(Box(panel, "txtLoginName").Enabled || Box(panel, "txtPassword").Enabled || Box(panel, "chkAlwaysPromtForLogin").Enabled);

                panel.IsWinAuthentication = false;
                Assert.Equal("sa", panel.LoginName);
                Assert.Equal("", panel.Password);
            }
        }

        [Theory]
        [InlineData("txtLoginName", Keys.Enter, true)]
        [InlineData("txtPassword", Keys.Enter, true)]
        [InlineData("txtPassword", Keys.A, false)]
        public void Authentication_EnterInEitherBoxEndsCredentials(string box, Keys key, bool raised)
        {
            using (UCSQLAuthentication panel = new UCSQLAuthentication())
            {
                panel.IsWinAuthentication = false;
                int ended = 0;
                panel.EndOfSpecifyCredentials += delegate { ended++; };
                // OnKeyDown is protected, so it is invoked on the chosen text box directly; Enter
                // in either box raises EndOfSpecifyCredentials once, and any other key raises
                // nothing.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Box(panel, box), new object[] { new KeyEventArgs(key) });
                Assert.Equal(raised ? 1 : 0, ended);
            }
        }

        [Theory]
        [InlineData("Trusted", "Trusted", "Trusted")]
        [InlineData(null, "Windows authentication", "SQL Server authentication")]
        [InlineData("", "Windows authentication", "SQL Server authentication")]
        public void Authentication_RadioButtonNamesIgnoreNullAndEmpty(string value, string expected1, string expected2)
        {
            using (UCSQLAuthentication panel = new UCSQLAuthentication())
            {
                // Null or empty text leaves the default captions, and any other text replaces
                // them.
                panel.RadioButton1Name = value;
                panel.RadioButton2Name = value;
                Assert.Equal(expected1, panel.RadioButton1Name);
                Assert.Equal(expected2, panel.RadioButton2Name);
            }
        }

        // ---- Console/JMMenu ----

        private static PopupMenu Popup(params int[] ids)
        {
            // Each bar item gets the given Id and the caption Std followed by the id, for example
            // Std3.
            PopupMenu popup = new PopupMenu();
            foreach (int id in ids)
                popup.AddItem(new BarButtonItem { Id = id, Caption = "Std" + id });
            return popup;
        }

        private static ToolStripItem Entry(PopupMenu popup, string text)
        {
            // Showing the popup fills its ContextMenuStrip, which is then searched for the single
            // entry with this text.
            popup.ShowPopup(Point.Empty);
            return popup.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        [Fact]
        public void Menu_CustomItemShowsAndItsClickGivesTheJob()
        {
            // With ids 3 and 7, the custom item takes 8, so the next item created gets 9.
            using (PopupMenu popup = Popup(3, 7))
            {
                JobEventArgs job = new JobEventArgs("SQL-PROD", "Backup", "42");
                JMMenuT menu = new JMMenuT(popup, job);
                Assert.Equal(2, menu.Items.Count(i => !i.IsCustom));
                BarItem std = popup.ItemLinks[0].Item;
                // SetKey on the first bar item tags the first menu item with EditJob.
                menu.SetKey(std, KeyCalenItem.EditJob);
                Assert.Equal(KeyCalenItem.EditJob, ((Item)menu.Items.First()).key);

                IMenuItem custom = menu.CreateMenuItem("mine", "Custom");
                Assert.True(custom.IsCustom);
                menu.Items.Add(custom);
                Assert.Equal(9, ((Item)menu.CreateMenuItem("next", "Next")).ToolStripItem.Id);
                IJobEventArgs got = null;
                int click2 = 0;
                custom.Click += (s, a) => got = a;
                custom.Click2 += (s, l) => click2++;

                // A single-job menu passes its own JobEventArgs instance to Click and does not
                // raise Click2.
                Entry(popup, "Custom").PerformClick();
                Assert.Same(job, got);
                Assert.Equal(0, click2);
            }
        }

        [Fact]
        public void Menu_ListMenuRaisesClick2NotClick()
        {
            using (PopupMenu popup = Popup())
            {
                List<IJobEventArgs> jobs = new List<IJobEventArgs> { new JobEventArgs("A", "J1", "1"), new JobEventArgs("B", "J2", "2") };
                // A menu built from a list raises Click2 with that same list and does not raise
                // Click.
                JMMenuT menu = new JMMenuT(popup, jobs, 0);
                IMenuItem item = menu.CreateMenuItem("k", "Run all");
                menu.Items.Add(item);
                IList<IJobEventArgs> got = null;
                int click = 0;
                item.Click += (s, a) => click++;
                item.Click2 += (s, l) => got = l;

                Entry(popup, "Run all").PerformClick();
                Assert.Same(jobs, got);
                Assert.Equal(0, click);
            }
        }

        [Theory]
        [InlineData(new int[0], 1)]
        [InlineData(new[] { 7, 3 }, 8)]
        public void Menu_NextIdIsOneAboveTheLargest(int[] ids, int expected)
        {
            // An empty popup gives id 1, and ids 7 and 3 give 8: one above the largest id,
            // whatever the order.
            using (PopupMenu popup = Popup(ids))
            {
                IMenuItem item = new JMMenuT(popup, new JobEventArgs("S", "J", "1")).CreateMenuItem("k", "X");
                Assert.Equal(expected, ((Item)item).ToolStripItem.Id);
            }
        }

        [Fact]
        public void Menu_IsDefaultClearsTheOtherMark()
        {
            using (PopupMenu popup = Popup(1))
            {
                JMMenuT menu = new JMMenuT(popup, new JobEventArgs("S", "J", "1"));
                IMenuItem std = (IMenuItem)menu.Items.Single();
                IMenuItem custom = menu.CreateMenuItem("k", "Custom");
                menu.Items.Add(custom);

                // Marking the custom item as default unmarks the standard one, and the shown entry
                // is drawn in bold.
                std.IsDefault = true;
                custom.IsDefault = true;
                Assert.False(std.IsDefault);
                Assert.True(custom.IsDefault);
                Assert.True(Entry(popup, "Custom").Font.Bold);
            }
        }

        [Fact]
        public void Menu_SeparItemShowsAsSeparator()
        {
            using (PopupMenu popup = Popup(1))
            {
                JMMenuT menu = new JMMenuT(popup, new JobEventArgs("S", "J", "1"));
                ISeparItem separ = menu.CreateSeparItem("sep");
                Assert.True(separ.IsCustom);
                menu.Items.Add(separ);
                menu.Items.Add(menu.CreateMenuItem("k", "After"));

                // Entry is called only to show the popup; the separator then sits between the
                // standard item and After.
                Entry(popup, "After");
                ToolStripItemCollection shown = popup.ContextMenuStrip.Items;
                Assert.Equal(3, shown.Count);
                Assert.IsType<ToolStripSeparator>(shown[1]);
                Assert.Equal("After", shown[2].Text);
            }
        }
    }
}
