using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

// The controls under test share Options and the message-box seam: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Quest.JobManagement.UI.Tests
{
    /// <summary>
    /// Points Options at a file of its own, records message boxes and help requests instead of
    /// showing them, and answers questions with Answer.
    /// </summary>
    public abstract class UiTest : IDisposable
    {
        protected readonly List<string> Messages = new List<string>();
        protected readonly List<string> HelpTopicsShown = new List<string>();
        protected DialogResult Answer = DialogResult.Yes;
        private readonly string m_optionsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        protected UiTest()
        {
            Options.FilePath = m_optionsFile;
            Options.Reload();
            MiscUtils.Show = (owner, text, buttons, icon) => { Messages.Add(text); return Answer; };
            HelpFile.Show = (file, topic) => HelpTopicsShown.Add(topic);
        }

        public virtual void Dispose()
        {
            File.Delete(m_optionsFile);
            Options.Reload();
        }
    }
}
