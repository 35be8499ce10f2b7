/*
 * Contract for fetching a server's appointments: set Server and DateTime, then call
 * GetAppointments for the current list.
 */
using System;
using System.Collections.Generic;

namespace Quest.JobManagement.UI.Console
{
    public interface ISchedulerHelper
    {
        IServer Server
        { 
            get; 
            set; 
        }

        DateTime DateTime
        {
            get;
            set;
        }

        IList<IJMAppointment> GetAppointments();
    }
}
