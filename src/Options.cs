using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Quest.JobManagement.UI.MaintanceWindow;

namespace Quest.JobManagement.UI
{
    /// <summary>
    /// A job-name filter: a name mask (such as "Backup*") and the index of the icon that its jobs get.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    public class TypeJob
    {
        public TypeJob()
        {
        }

        public TypeJob(string mask, int imageIndex)
        {
            Mask = mask;
            ImageIndex = imageIndex;
        }

        [DataMember]
        public string Mask { get; set; }

        [DataMember]
        public int ImageIndex { get; set; }
    }

    /// <summary>
    /// The user's settings of the job calendar. Options.Instance reads them from one file in the
    /// user's application-data folder (defaults when it is missing or unreadable); SaveOptions
    /// writes them all back there.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Options
    {
        /// <summary>
        /// The settings file; a test may point it elsewhere and call Reload.
        /// </summary>
        internal static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Quest.JobManagement.UI", "Options.xml");

        private static readonly object s_lock = new object();
        private static Options s_instance;

        [DataMember(Name = "TypeJobsSql")]
        private List<TypeJob> m_typeJobsSql;
        [DataMember(Name = "TypeJobsWinTask")]
        private List<TypeJob> m_typeJobsWinTask;
        [DataMember(Name = "MaintenanceWindows")]
        private Dictionary<string, List<TimeFrame>> m_maintenWindowSQL;

        public static event EventHandler OptionsChanged;

        private Options()
        {
            SetDefaults();
            Complete();
        }

        public static Options Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                    {
                        s_instance = Load();
                    }
                    return s_instance;
                }
            }
        }

        public static void RaiseOptionsChangedNotify(object sender, EventArgs e)
        {
            EventHandler handler = OptionsChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Drops the instance, so the next Options.Instance reads FilePath again.
        /// </summary>
        internal static void Reload()
        {
            lock (s_lock)
            {
                s_instance = null;
            }
        }

        /// <summary>
        /// Double-click on a group of runs zooms in; runs off the time scale are grouped into one.
        /// </summary>
        [DataMember]
        public bool UseDoubleClick { get; set; }

        /// <summary>
        /// Runs that fall into one slot of the time scale are shown as one series.
        /// </summary>
        [DataMember]
        public bool IsUniteAppointments { get; set; }

        /// <summary>
        /// Appointments that cover the whole visible range are shown as all-day ones.
        /// </summary>
        [DataMember]
        public bool IsShowAllDayApp { get; set; }

        /// <summary>
        /// Each server's clock offset is shown in its column caption and by a marker.
        /// </summary>
        [DataMember]
        public bool ShowSQLTime { get; set; }

        [DataMember]
        public bool ShowDisabledJobs { get; set; }

        /// <summary>
        /// The calendar reloads by itself; it then never asks about the appointment count.
        /// </summary>
        [DataMember]
        public bool IsAutoRefresh { get; set; }

        /// <summary>
        /// The appointment count at which the calendar asks whether to go on loading.
        /// </summary>
        [DataMember]
        public int MaxAppointmentsCount { get; set; }

        /// <summary>
        /// Maintenance windows by server name.
        /// </summary>
        public Dictionary<string, List<TimeFrame>> MaintenWindowSQL
        {
            get { return m_maintenWindowSQL; }
        }

        public List<TypeJob> TypeJobsSql
        {
            get { return m_typeJobsSql; }
        }

        public List<TypeJob> TypeJobsWinTask
        {
            get { return m_typeJobsWinTask; }
        }

        public void UpdateTypeJobsSql(IEnumerable<TypeJob> typeJobs)
        {
            m_typeJobsSql = copy(typeJobs);
        }

        public void UpdateTypeJobsWinTask(IEnumerable<TypeJob> typeJobs)
        {
            m_typeJobsWinTask = copy(typeJobs);
        }

        /// <summary>
        /// Writes all settings to FilePath; a failure is logged and leaves the settings in memory.
        /// </summary>
        public void SaveOptions()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                lock (s_lock)
                {
                    using (XmlWriter writer = XmlWriter.Create(FilePath, settings))
                    {
                        new DataContractSerializer(typeof(Options)).WriteObject(writer, this);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.Instance.Write("Options not saved to " + FilePath, ex.Message);
            }
        }

        private static Options Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    using (FileStream stream = File.OpenRead(FilePath))
                    {
                        return (Options)new DataContractSerializer(typeof(Options)).ReadObject(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Write("Options not read from " + FilePath, ex.Message);
            }
            return new Options();
        }

        private static List<TypeJob> copy(IEnumerable<TypeJob> typeJobs)
        {
            List<TypeJob> result = new List<TypeJob>();
            if (typeJobs != null)
            {
                foreach (TypeJob tj in typeJobs)
                {
                    result.Add(new TypeJob(tj.Mask, tj.ImageIndex));
                }
            }
            return result;
        }

        /// <summary>
        /// The values of a first run, also those of settings that the file lacks.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            UseDoubleClick = false;
            IsUniteAppointments = true;
            IsShowAllDayApp = false;
            ShowSQLTime = true;
            ShowDisabledJobs = false;
            IsAutoRefresh = false;
            MaxAppointmentsCount = 1000;
        }

        [OnDeserialized]
        private void Complete(StreamingContext context)
        {
            Complete();
        }

        private void Complete()
        {
            m_typeJobsSql = copy(m_typeJobsSql);
            m_typeJobsWinTask = copy(m_typeJobsWinTask);
            Dictionary<string, List<TimeFrame>> windows = new Dictionary<string, List<TimeFrame>>(StringComparer.OrdinalIgnoreCase);
            if (m_maintenWindowSQL != null)
            {
                foreach (KeyValuePair<string, List<TimeFrame>> pair in m_maintenWindowSQL)
                {
                    windows[pair.Key] = pair.Value ?? new List<TimeFrame>();
                }
            }
            m_maintenWindowSQL = windows;
        }
    }
}
