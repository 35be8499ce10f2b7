using System;
using System.Collections;
using System.Collections.Generic;

namespace Quest.JobManagement
{
    // The job manager's model as the library reads it; the library's caller implements these.

    public interface IServer
    {
        string Name { get; }
        string Title { get; }
        bool Checked { get; set; }
        bool IsWinAuthentication { get; }
        IJobCol Jobs { get; }
        /// <summary>May be null when the server keeps no run history.</summary>
        IJobHistoryCol Histories { get; }
        /// <summary>The server's clock as last read by RefreshServerDateTime.</summary>
        DateTime ServerDateTime { get; }
        void RefreshServerDateTime();
    }

    public interface IJob
    {
        string Name { get; }
        string ID { get; }
        string Description { get; }
        bool Enabled { get; }
        bool IsExecution { get; }
        IServer Server { get; }
        IScheduleCol Schedules { get; }
        TimeSpan Duration { get; }
        /// <summary>Replaces the job's schedule of the same name with the given (moved) one.</summary>
        void MoveShedule(ISchedule schedule);
        /// <summary>Moves the schedule to the job of the same name on another server.</summary>
        void MoveShedule(IServer targetServer, ISchedule schedule);
    }

    public interface ISchedule
    {
        string Name { get; }
        string Description { get; }
        IJob Job { get; }
        bool IsEnabled { get; }
        /// <summary>The calendar's appointments made for this schedule; the calendar fills and clears it.</summary>
        IList Appointments { get; }
        /// <summary>The runs between start and end; with unite, the runs of one timeScale slot come as one series.</summary>
        IList<IJMAppointment> GetAppointments(DateTime start, DateTime end, TimeSpan timeScale, bool unite, bool allDay);
        DateTime ActiveStartDateTime { get; set; }
        DateTime ActiveEndDateTime { get; set; }
        ScheduleFrequencyType FrequencyType { get; }
        int FrequencyInterval { get; }
        int FrequencyRecurrenceFactor { get; }
        int FrequencySubDayInterval { get; }
        ScheduleFrequencyRelativeInterval FrequencyRelativeInterval { get; }
        ScheduleFrequencySubDay FrequencySubDay { get; }
        ISchedule Clone();
    }

    public interface IJobHistory
    {
        string JobName { get; }
        string JobID { get; }
        IServer Server { get; }
        IJobExecuteCol Executes { get; }
        TimeSpan AverageDuration { get; }
        /// <summary>The runs to show; with unite, the runs of one timeScale slot come as one.</summary>
        IJobExecuteCol GetAppointments(bool unite, TimeSpan timeScale);
    }

    public interface IJobExecute
    {
        DateTime Start { get; }
        TimeSpan Duration { get; }
        bool Result { get; }
        IJobHistory Owner { get; }
        /// <summary>The calendar's appointment for this run, or null.</summary>
        object Appointment { get; set; }
    }

    public interface IJMAppointment
    {
        string Subject { get; set; }
        DateTime Start { get; set; }
        TimeSpan Duration { get; set; }
        bool IsSeries { get; set; }
    }

    public interface IServerCol : IEnumerable<IServer>
    {
        void Add(IServer server);
    }

    public interface IJobCol : IEnumerable<IJob>
    {
        /// <summary>The job of that name, or null.</summary>
        IJob this[string name] { get; }
        void Add(IJob job);
        bool Remove(IJob job);
        bool Contains(IJob job);
        int Count { get; }
    }

    public interface IJobHistoryCol : IEnumerable<IJobHistory>
    {
        /// <summary>The history of the job of that name, or null.</summary>
        IJobHistory this[string jobName] { get; }
        void Add(IJobHistory history);
        bool Remove(IJobHistory history);
        bool Contains(IJobHistory history);
        int Count { get; }
    }

    public interface IScheduleCol : IEnumerable<ISchedule>
    {
    }

    public interface IJobExecuteCol : IEnumerable<IJobExecute>
    {
    }

    // Values as SQL Server Agent keeps them (freq_type, freq_subday_type, freq_relative_interval, freq_interval).
    public enum ScheduleFrequencyType
    {
        Once = 1,
        Daily = 4,
        Weekly = 8,
        MonthlyDays = 16,
        MonthlyRelative = 32,
        AutoStart = 64,
        OnIdle = 128
    }

    public enum ScheduleFrequencySubDay
    {
        Once = 1,
        Minute = 4,
        Hour = 8
    }

    public enum ScheduleFrequencyRelativeInterval
    {
        First = 1,
        Second = 2,
        Third = 4,
        Fourth = 8,
        Last = 16
    }

    [Flags]
    public enum ScheduleFrequencyWeekly
    {
        Sundy = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }

    public enum JMResult
    {
        Error,
        UserError
    }

    /// <summary>
    /// A failure the job manager reports; UserError means the user asked for something not allowed.
    /// </summary>
    [Serializable]
    public class JMException : Exception
    {
        private readonly JMResult m_result;

        public JMException(JMResult result, string message)
            : base(message)
        {
            m_result = result;
        }

        public JMResult JMResult
        {
            get { return m_result; }
        }
    }
}
