/*
 * Writes timestamped notes to Trace under the category JobManager, through one shared instance.
 */
using System;
using System.Diagnostics;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// Writes the library's progress notes to System.Diagnostics.Trace.
    /// </summary>
    public class Logger
    {
        private static readonly Logger s_instance = new Logger();

        public static Logger Instance
        {
            get { return s_instance; }
        }

        public void Write(string message)
        {
            // Prefixes local time with milliseconds, e.g. "14:05:09.123 Loading".
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff ") + message, "JobManager");
        }

        public void Write(string message, string detail)
        {
            // Joins the two as "message: detail" and writes them as one note.
            Write(message + ": " + detail);
        }
    }
}
