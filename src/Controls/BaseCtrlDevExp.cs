using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// Base of the library's DevExpress-based controls: takes a look and feel from the host and
    /// opens the control's help topic on F1.
    /// </summary>
    public class BaseCtrlDevExp : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// The host's look and feel; derived controls pass it on to their DevExpress children.
        /// </summary>
        public virtual UserLookAndFeel Style
        {
            set { SetStyle(LookAndFeel, value); }
        }

        public static void SetStyle(UserLookAndFeel target, UserLookAndFeel source)
        {
            if (target != null)
            {
                target.Assign(source);
            }
        }

        protected virtual HelpTopics GetHelpTopic()
        {
            return HelpTopics.Manage_Jobs_Calendar_Tab;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (!hevent.Handled)
            {
                HelpFile.Instance.ShowHelp(GetHelpTopic());
                hevent.Handled = true;
            }
        }
    }
}
