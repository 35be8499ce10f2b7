using System.ComponentModel;

namespace Quest.JobManagement.UI.Controls
{
    /// <summary>
    /// The library's tooltip controller; SchedulerDetails fills its texts in BeforeShow.
    /// </summary>
    public class QuestToolTipController : DevExpress.Utils.ToolTipController
    {
        public QuestToolTipController(IContainer container)
            : base(container)
        {
        }
    }
}
