/*
 * Tests UI console helpers by driving them as the running program would. ThreadHelper and
 * ThreadHelperWithProgress run a delegate on another thread and report its result, exception or
 * progress back on the owner control's thread. Each of those tests first creates the owner's
 * window handle, then pumps messages with PumpUntil until the awaited event has arrived. The other
 * tests cover node heights in InternalXtraTreeList, the find-by-text tree operation, Pane
 * activation inside a PaneCtrl, and JMServer as a wrapper over a MemServer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using JobCalendar;
using Quest.JobManagement.UI.Console;
using Quest.JobManagement.UI.Console.PaneHolder;
using Xunit;

namespace Quest.JobManagement.UI.Tests
{
    public class LibraryHelpersTests
    {
        // ---- Console/ThreadHelper ----

        /// <summary>Pumps the owner's messages until done holds or 10 s pass.</summary>
        private static void PumpUntil(Func<bool> done)
        {
            // Application.DoEvents runs the callbacks queued to this thread, and the 5 ms sleep
            // keeps the loop from spinning. A timeout returns quietly, so the assertions that
            // follow are what report the failure.
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void ThreadHelper_CompleteGetsTheReturnValueOnTheOwnerThread()
        {
            using (Control owner = new Control())
            {
                // Reading Handle creates the owner's window before the helper is built, so calls
                // posted back to this thread have a window to reach.
                IntPtr handle = owner.Handle;
                ThreadHelper helper = new ThreadHelper(owner);
                object result = null;
                int uiThread = Thread.CurrentThread.ManagedThreadId, worker = 0, completeThread = 0;
                helper.Complete += (s, r) => { result = r; completeThread = Thread.CurrentThread.ManagedThreadId; };

                // The worker records its own thread id and returns 2 + 3 = 5, which reaches
                // Complete as a boxed int.
                helper.Invoke(new Func<int, int, int>((a, b) => { worker = Thread.CurrentThread.ManagedThreadId; return a + b; }), 2, 3);
                // Complete is the only code that sets result, so a non-null value marks
                // completion.
                PumpUntil(() => result != null);
                Assert.Equal(5, result);
                Assert.NotEqual(uiThread, worker);
                Assert.Equal(uiThread, completeThread);
            }
        }

        [Fact]
        public void ThreadHelper_ExceptionOccurredGetsTheDelegatesOwnException()
        {
            using (Control owner = new Control())
            {
                IntPtr handle = owner.Handle;
                ThreadHelper helper = new ThreadHelper(owner);
                Exception got = null;
                bool completed = false;
                helper.Complete += (s, r) => completed = true;
                helper.ExceptionOccurred += (s, ex) => got = ex;

                // The exception should arrive unwrapped, with its own type and message, and
                // Complete must not be raised.
                helper.Invoke(new Func<int>(() => { throw new InvalidOperationException("no server"); }));
                PumpUntil(() => got != null);
                Assert.IsType<InvalidOperationException>(got);
                Assert.Equal("no server", got.Message);
                Assert.False(completed);
            }
        }

        [Fact]
        public void ThreadHelperWithProgress_ReportsEachProgressBeforeComplete()
        {
            using (Control owner = new Control())
            {
                IntPtr handle = owner.Handle;
                ThreadHelperWithProgress helper = new ThreadHelperWithProgress(owner);
                List<string> seen = new List<string>();
                helper.Progress += (s, a) => seen.Add(a.Message + a.PositionIncrement);
                helper.Complete += (s, r) => seen.Add("done");

                // OnProgress is called from the worker thread, so the expected order a1, b2, done
                // means each progress report reaches the owner before Complete does.
                helper.Invoke(new Action(() =>
                {
                    // The handler joins Message and PositionIncrement, so "a" with 1 is recorded
                    // as "a1".
                    helper.OnProgress(new ProgressArgs { Message = "a", PositionIncrement = 1 });
                    helper.OnProgress(new ProgressArgs { Message = "b", PositionIncrement = 2 });
                }));
                PumpUntil(() => seen.Contains("done"));
                Assert.Equal(new[] { "a1", "b2", "done" }, seen);
            }
        }

        [Fact]
        public void ThreadHelper_StopEndsTheRunningWork()
        {
            using (Control owner = new Control())
            {
                IntPtr handle = owner.Handle;
                ThreadHelper helper = new ThreadHelper(owner);
                Thread worker = null;
                bool completed = false;
                Exception got = null;
                helper.Complete += (s, r) => completed = true;
                helper.ExceptionOccurred += (s, ex) => got = ex;

                // The worker sleeps 30 s, longer than PumpUntil's 10 s limit, so the thread can
                // only end in time if Stop ends it.
                helper.Invoke(new Action(() => { worker = Thread.CurrentThread; Thread.Sleep(30000); }));
                // Waiting until the worker has stored its thread makes sure the work is running
                // before Stop is called.
                PumpUntil(() => worker != null);
                helper.Stop();
                PumpUntil(() => !worker.IsAlive);
                Assert.False(worker.IsAlive);
                Assert.False(completed);
                // The stopped work is expected to report a ThreadAbortException through
                // ExceptionOccurred rather than to raise Complete.
                Assert.IsType<ThreadAbortException>(got);
            }
        }

        // ---- Console/InternalXtraTreeList ----

        [Theory]
        [InlineData(true, 16, false)]
        [InlineData(false, 40, true)]
        public void TreeList_ToadFixesTheHeightElseTheEventDecides(bool isToad, int height, bool raised)
        {
            using (Form form = new Form())
            {
                // With IsToad set, every node keeps a height of 16 and CalcNodeHeight is never
                // raised. Without it, the handler's 40 is used.
                InternalXtraTreeList tree = new InternalXtraTreeList { Dock = DockStyle.Fill, IsToad = isToad };
                tree.Columns.Add().VisibleIndex = 0;
                form.Controls.Add(tree);
                form.Show();
                var root = tree.AppendNode(new object[] { "SQL-PROD" }, null);
                var child = tree.AppendNode(new object[] { "Backup" }, root);
                var other = tree.AppendNode(new object[] { "SQL-TEST" }, null);
                int count = 0;
                // The handler is attached after the nodes exist, so any call to it comes from the
                // GetNodeBounds queries below.
                tree.CalcNodeHeight += (s, e) => { count++; e.NodeHeight = 40; };

                Assert.Equal(height, tree.GetNodeBounds(root).Height);
                // The child's top must equal the root's bottom, so the child is laid out directly
                // under its parent at the same height.
                Assert.Equal(tree.GetNodeBounds(root).Bottom, tree.GetNodeBounds(child).Top);
                Assert.Equal(height, tree.GetNodeBounds(other).Height);
                Assert.Equal(raised, count > 0);
            }
        }

        [Fact]
        public void FindNodeByText_PassesOverANodeWithoutAValueInTheColumn()
        {
            using (TreeList tree = new TreeList())
            {
                TreeListColumn column = tree.Columns.Add();
                TreeListOperationFindNodeByText find = new TreeListOperationFindNodeByText(column, "SQL-T");
                // A node whose column value is null must neither match nor stop the search. The
                // next node's text "SQL-TEST" begins with the search text and is the one expected.
                find.Execute(tree.AppendNode(new object[] { null }, null));
                TreeListNode test = tree.AppendNode(new object[] { "SQL-TEST" }, null);
                find.Execute(test);
                Assert.Same(test, find.Node);
            }
        }

        // ---- Console/PaneHolder ----

        // The user's click and entry, raised as the control would on them (under Xvfb without a
        // window manager the form is never activated, so focus raises no Enter).
        private static void Click(Pane pane)
        {
            // A single left click at (5, 5) inside the pane.
            Raise(pane, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        private static void Raise(Pane pane, string method, EventArgs e)
        {
            // Calls the protected handler by name through reflection. A misspelt name makes
            // GetMethod return null and the call throw.
            typeof(Pane).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pane, new object[] { e });
        }

        [Fact]
        public void Panes_EnteredOrClickedPaneIsTheOnlyActiveOne()
        {
            using (Form form = new Form())
            {
                PaneCtrl ctrl = new PaneCtrl { Dock = DockStyle.Fill };
                Pane first = new Pane(), second = new Pane { Left = 100 }, third = new Pane { Left = 200 };
                ctrl.Controls.AddRange(new Control[] { first, second, third });
                form.Controls.Add(ctrl);
                form.Show();
                // All three child controls are counted as panes.
                Assert.Equal(3, ctrl.Panes.Count);

                Click(first);
                // Clicking a pane makes it the only active one, and entering another pane moves
                // the activation there.
                Assert.Equal(new[] { true, false, false }, new[] { first.Activated, second.Activated, third.Activated });

                Raise(second, "OnEnter", EventArgs.Empty);
                Assert.Equal(new[] { false, true, false }, new[] { first.Activated, second.Activated, third.Activated });
            }
        }

        [Fact]
        public void Panes_RemovedPaneNoLongerChangesTheOthers()
        {
            using (Form form = new Form())
            {
                PaneCtrl ctrl = new PaneCtrl();
                Pane first = new Pane(), second = new Pane();
                ctrl.Controls.Add(first);
                ctrl.Controls.Add(second);
                form.Controls.Add(ctrl);
                // The form is never shown here, so activation is driven only by the raised click.
                Click(second);

                ctrl.Controls.Remove(first);
                // After removal, a click on the old pane must not clear the remaining pane's
                // activation.
                Click(first);
                Assert.Single(ctrl.Panes);
                Assert.True(second.Activated);
                // The removed pane is no longer under the form, so disposing the form would not
                // reach it.
                first.Dispose();
            }
        }

        // ---- Console/JMServer ----

        [Theory]
        [InlineData("Production", "Production")]
        [InlineData("", "SQL-PROD")]
        public void JMServer_NameIsTheTitleWhenThereIsOne(string title, string expected)
        {
            // An empty title falls back to the server's own name.
            MemServer server = new MemServer("SQL-PROD", TimeSpan.Zero) { Title = title };
            Assert.Equal(expected, new JMServer(server).Name);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void JMServer_CheckedIsSharedAndCredentialsNeededWithoutWinAuth(bool winAuth)
        {
            MemServer server = Sample.Servers()[0];
            server.IsWinAuthentication = winAuth;
            // Both wrappers sit over one MemServer, so Checked read or written through either one
            // goes to the shared server.
            JMServer one = new JMServer(server), two = new JMServer(server);

            one.Checked = true;
            Assert.True(two.Checked && server.Checked);
            two.Checked = false;
            Assert.False(one.Checked);
            // Credentials are needed exactly when Windows authentication is off.
            Assert.Equal(!winAuth, one.IsNeedSpecifyCredentials);
        }
    }
}
