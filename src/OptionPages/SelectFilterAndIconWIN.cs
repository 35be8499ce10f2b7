using System.Collections.Generic;

namespace Quest.JobManagement.UI.OptionPages
{
    /// <summary>
    /// The filter list for Windows tasks: the SQL list's editor over Options.TypeJobsWinTask.
    /// </summary>
    public class SelectFilterAndIconWIN : SelectFilterAndIconSQL
    {
        protected override List<TypeJob> Source
        {
            get { return Options.Instance.TypeJobsWinTask; }
        }

        public List<TypeJob> TypeJobsWin
        {
            get { return TypeJobs; }
        }
    }
}
