using System;
using System.IO;
using System.Windows.Forms;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// Opens topics of the product's help file, JobManager.chm next to this assembly; the topic of
    /// HelpTopics.X is the page "X.htm".
    /// </summary>
    public class HelpFile
    {
        private static readonly HelpFile s_instance = new HelpFile();

        /// <summary>
        /// Shows (help file, topic page); a test may replace it.
        /// </summary>
        internal static Action<string, string> Show = (file, topic) => Help.ShowHelp(null, file, HelpNavigator.Topic, topic);

        public static HelpFile Instance
        {
            get { return s_instance; }
        }

        internal string FileName
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(HelpFile).Assembly.Location), "JobManager.chm"); }
        }

        public void ShowHelp(HelpTopics topic)
        {
            Show(FileName, topic + ".htm");
        }
    }
}
