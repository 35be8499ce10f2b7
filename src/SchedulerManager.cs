/*
 * Declares an internal class whose only member is an empty public parameterless constructor, so
 * creating one has no effect.
 */
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Native;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraScheduler.UI;
using System.Windows.Forms;
using Quest.JobManagement.UI.Resources;
using DevExpress.Utils;

namespace Quest.JobManagement.UI
{
    class SchedulerManager
    {
        public SchedulerManager()
        { }

    }
}
