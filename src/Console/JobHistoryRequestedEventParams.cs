/*
 * Carries the server, the job name and id, and the history size for a job-history request.
 */
using System;

namespace Quest.JobManagement.UI.Console
{
    public struct JobHistoryRequestedEventParams
    {
        public string ServerTitle;
        public string JobName;
        public string JobID;
        public int HistoryVolume;
    }

}
