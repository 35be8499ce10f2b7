using System;
using System.Windows.Forms;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// Message boxes and date helpers.
    /// </summary>
    public static class MiscUtils
    {
        private const string Caption = "Job Manager";

        /// <summary>
        /// Every message box goes through here (owner, text, buttons, icon); a test may replace it.
        /// </summary>
        internal static Func<IWin32Window, string, MessageBoxButtons, MessageBoxIcon, DialogResult> Show =
            (owner, text, buttons, icon) => MessageBox.Show(owner, text, Caption, buttons, icon);

        public static void MessageError(string text, IWin32Window owner)
        {
            Show(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Asks a yes/no question; gives DialogResult.Yes or DialogResult.No.
        /// </summary>
        public static DialogResult MessageQuestion(string text, IWin32Window owner)
        {
            return Show(owner, text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static void MessageWarning(string text, IWin32Window owner)
        {
            Show(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void MessageInform(string text, IWin32Window owner)
        {
            Show(owner, text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DateTime DayStart(DateTime dt)
        {
            return dt.Date;
        }

        public static DateTime MonthStart(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0, dt.Kind);
        }

        /// <summary>
        /// The last second of dt's month, e.g. 2007-09-30 23:59:59.
        /// </summary>
        public static DateTime MonthEnd(DateTime dt)
        {
            return MonthStart(dt).AddMonths(1).AddSeconds(-1);
        }
    }
}
