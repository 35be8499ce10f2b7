/*
 * In-memory servers, jobs, schedules and run histories that implement the job-management
 * interfaces, so the calendar can be fed without a real server. A MemServer owns its jobs and one
 * history per job name, and is filled through AddJob and AddRun; AddRun makes a job's history on
 * that job's first run. Each MemJob owns its schedules, and MemSchedule expands its daily rule
 * into MemRun appointments for a window of time, merging runs that share a time-scale slot when
 * asked. The server's clock is the local clock shifted by ClockOffset, read when the server is
 * made and on each RefreshServerDateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quest.JobManagement;

namespace JobCalendar
{
    // The library's caller: small in-memory servers, jobs, schedules and run history.

    public class MemServer : IServer
    {
        private readonly JobCol m_jobs = new JobCol();
        private readonly JobHistoryCol m_histories = new JobHistoryCol();

        public MemServer(string name, TimeSpan clockOffset)
        {
            Name = name;
            Title = string.Empty;
            ClockOffset = clockOffset;
            IsWinAuthentication = true;
            RefreshServerDateTime();
        }

        public string Name { get; private set; }
        public string Title { get; set; }
        public bool Checked { get; set; }
        public bool IsWinAuthentication { get; set; }
        public IJobCol Jobs { get { return m_jobs; } }
        public IJobHistoryCol Histories { get { return m_histories; } }
        public TimeSpan ClockOffset { get; set; }
        public DateTime ServerDateTime { get; private set; }

        public void RefreshServerDateTime()
        {
            // The local clock is read only here, so ServerDateTime stays fixed between calls; with
            // an offset of 90 minutes it is local time plus an hour and a half.
            ServerDateTime = DateTime.Now + ClockOffset;
        }

        public MemJob AddJob(string name, TimeSpan duration, bool enabled)
        {
            MemJob job = new MemJob(this, name, duration, enabled);
            m_jobs.Add(job);
            return job;
        }

        public void AddRun(MemJob job, DateTime start, TimeSpan duration, bool result)
        {
            // Histories are found by job name, so two jobs of one name share a history; the lookup
            // gives null until the first run is added.
            MemHistory history = (MemHistory)m_histories[job.Name];
            if (history == null)
            {
                history = new MemHistory(this, job);
                m_histories.Add(history);
            }
            history.Runs.Add(new MemExecute(history, start, duration, result));
        }
    }

    public class MemJob : IJob
    {
        private readonly ScheduleCol m_schedules = new ScheduleCol();

        public MemJob(IServer server, string name, TimeSpan duration, bool enabled)
        {
            Server = server;
            Name = name;
            ID = Guid.NewGuid().ToString();
            Duration = duration;
            Enabled = enabled;
            Description = string.Empty;
        }

        public string Name { get; private set; }
        public string ID { get; private set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool IsExecution { get; set; }
        public IServer Server { get; private set; }
        public IScheduleCol Schedules { get { return m_schedules; } }
        public TimeSpan Duration { get; private set; }

        public MemSchedule AddSchedule(string name, DateTime firstRun, int everyMinutes, TimeSpan lastRunOfDay)
        {
            MemSchedule schedule = new MemSchedule(this, name, firstRun, everyMinutes, lastRunOfDay);
            m_schedules.Add(schedule);
            return schedule;
        }

        /// <summary>Puts the moved copy in place of the schedule of the same name.</summary>
        public void MoveShedule(ISchedule schedule)
        {
            // A schedule of the same name must already be on this job: FindIndex gives -1
            // otherwise and the list indexer throws. The schedule must be a MemSchedule, as it is
            // pointed at this job before it takes the old entry's place.
            int index = m_schedules.FindIndex(s => s.Name == schedule.Name);
            ((MemSchedule)schedule).Job = this;
            m_schedules[index] = schedule;
        }

        /// <summary>Moves the schedule to the job of the same name on the target server, made there when missing.</summary>
        public void MoveShedule(IServer targetServer, ISchedule schedule)
        {
            // Every schedule of that name leaves this job first; the target server, which must be
            // a MemServer, gets a job of this name with the same duration and enabled flag when it
            // has none.
            m_schedules.RemoveAll(s => s.Name == schedule.Name);
            MemJob target = (MemJob)targetServer.Jobs[Name] ?? ((MemServer)targetServer).AddJob(Name, Duration, Enabled);
            ((MemSchedule)schedule).Job = target;
            target.m_schedules.Add(schedule);
        }
    }

    public class MemRun : IJMAppointment
    {
        public string Subject { get; set; }
        public DateTime Start { get; set; }
        public TimeSpan Duration { get; set; }
        public bool IsSeries { get; set; }
    }

    /// <summary>A daily schedule: one run at the time of firstRun, or one every few minutes up to lastRunOfDay.</summary>
    public class MemSchedule : ISchedule
    {
        private ArrayList m_appointments = new ArrayList();

        public MemSchedule(IJob job, string name, DateTime firstRun, int everyMinutes, TimeSpan lastRunOfDay)
        {
            Job = job;
            Name = name;
            // everyMinutes 0 means one run a day at firstRun's time of day; any other value means
            // a run every that many minutes.
            Description = everyMinutes == 0 ? "Daily at " + firstRun.ToShortTimeString()
                : string.Format("Daily every {0} minutes from {1} to {2}", everyMinutes, firstRun.ToShortTimeString(), lastRunOfDay);
            ActiveStartDateTime = firstRun;
            // Only the time of day of this end is used by the daily loop; the date is the last one
            // DateTime allows, so lastRunOfDay must be under one day or the addition throws.
            ActiveEndDateTime = DateTime.MaxValue.Date + lastRunOfDay;
            FrequencySubDayInterval = everyMinutes;
            FrequencySubDay = everyMinutes == 0 ? ScheduleFrequencySubDay.Once : ScheduleFrequencySubDay.Minute;
            IsEnabled = true;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public IJob Job { get; set; }
        public bool IsEnabled { get; set; }
        public IList Appointments { get { return m_appointments; } }
        public DateTime ActiveStartDateTime { get; set; }
        public DateTime ActiveEndDateTime { get; set; }
        public ScheduleFrequencyType FrequencyType { get { return ScheduleFrequencyType.Daily; } }
        public int FrequencyInterval { get { return 1; } }
        public int FrequencyRecurrenceFactor { get { return 0; } }
        public int FrequencySubDayInterval { get; private set; }
        public ScheduleFrequencyRelativeInterval FrequencyRelativeInterval { get { return ScheduleFrequencyRelativeInterval.First; } }
        public ScheduleFrequencySubDay FrequencySubDay { get; private set; }

        public ISchedule Clone()
        {
            // MemberwiseClone shares every field, Job included, so only the appointment list is
            // replaced to keep the copy's appointments apart from the original's.
            MemSchedule clone = (MemSchedule)MemberwiseClone();
            clone.m_appointments = new ArrayList();
            return clone;
        }

        public IList<IJMAppointment> GetAppointments(DateTime start, DateTime end, TimeSpan timeScale, bool unite, bool allDay)
        {
            List<IJMAppointment> result = new List<IJMAppointment>();
            MemRun series = null;
            long seriesSlot = -1;
            // Each calendar day from start's date through end is tried, and a run is kept only
            // inside both the asked window and the schedule's active span.
            for (DateTime day = start.Date; day <= end; day = day.AddDays(1))
            {
                // Runs step by the interval from firstRun's time of day while at or before the
                // last run of day; 08:00 every 30 minutes to 18:00 gives 21 runs.
                for (DateTime run = day + ActiveStartDateTime.TimeOfDay; run.TimeOfDay <= ActiveEndDateTime.TimeOfDay; run = run.AddMinutes(FrequencySubDayInterval))
                {
                    if (run >= start && run <= end && run >= ActiveStartDateTime && run <= ActiveEndDateTime)
                    {
                        // Integer division puts the run in a slot of timeScale counted from start,
                        // so timeScale must be non-zero; with start at midnight and a one-hour
                        // scale, 08:00 and 08:30 both land in slot 8.
                        long slot = (run - start).Ticks / timeScale.Ticks;
                        if (unite && series != null && slot == seriesSlot)
                        {
                            // The series grows to end where this run ends: 5-minute runs at 08:00
                            // and 08:30 make it 35 minutes long.
                            series.Duration = run + Job.Duration - series.Start;
                            series.IsSeries = true;
                        }
                        else
                        {
                            series = new MemRun { Subject = Job.Name, Start = run, Duration = Job.Duration };
                            seriesSlot = slot;
                            result.Add(series);
                        }
                    }
                    // Stops the day after one run when the interval is 0, which would never
                    // advance, and before a step crosses midnight, where the time of day would
                    // restart at 00:00 and keep the loop going.
                    if (FrequencySubDayInterval == 0 || run.Date != run.AddMinutes(FrequencySubDayInterval).Date)
                    {
                        break;
                    }
                }
            }
            return result;
        }
    }

    public class MemHistory : IJobHistory
    {
        public readonly JobExecuteCol Runs = new JobExecuteCol();

        public MemHistory(IServer server, IJob job)
        {
            Server = server;
            JobName = job.Name;
            JobID = job.ID;
        }

        public string JobName { get; private set; }
        public string JobID { get; private set; }
        public IServer Server { get; private set; }
        public IJobExecuteCol Executes { get { return Runs; } }

        /// <summary>
        /// The mean run duration, truncated to whole ticks, and zero with no runs; runs of 41, 42
        /// and 43 minutes give 42.
        /// </summary>
        public TimeSpan AverageDuration
        {
            get
            {
                long ticks = 0;
                foreach (IJobExecute run in Runs)
                {
                    ticks += run.Duration.Ticks;
                }
                return Runs.Count == 0 ? TimeSpan.Zero : new TimeSpan(ticks / Runs.Count);
            }
        }

        /// <summary>
        /// Gives the run list itself; unite and timeScale leave it unchanged.
        /// </summary>
        public IJobExecuteCol GetAppointments(bool unite, TimeSpan timeScale)
        {
            return Runs;
        }
    }

    public class MemExecute : IJobExecute
    {
        public MemExecute(IJobHistory owner, DateTime start, TimeSpan duration, bool result)
        {
            Owner = owner;
            Start = start;
            Duration = duration;
            Result = result;
        }

        public DateTime Start { get; private set; }
        public TimeSpan Duration { get; private set; }
        public bool Result { get; private set; }
        public IJobHistory Owner { get; private set; }
        public object Appointment { get; set; }
    }
}
