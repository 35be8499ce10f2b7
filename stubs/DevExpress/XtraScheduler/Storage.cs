// Stand-in for the DevExpress WinForms controls, which no package registry serves: the scheduler's
// storage of appointments and resources, written from Quest.JobManagement.UI's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraScheduler
{
    public enum AppointmentType { Normal, Pattern, Occurrence, ChangedOccurrence, DeletedOccurrence }

    public enum RecurrenceType { Daily, Weekly, Monthly, Yearly }

    public enum RecurrenceRange { NoEndDate, OccurrenceCount, EndByDate }

    public delegate void PersistentObjectsEventHandler(object sender, PersistentObjectsEventArgs e);

    public delegate void PersistentObjectCancelEventHandler(object sender, PersistentObjectCancelEventArgs e);

    public class PersistentObjectsEventArgs : EventArgs
    {
        public PersistentObjectsEventArgs(IList objects)
        {
            Objects = objects;
        }

        public IList Objects { get; private set; }
    }

    public class PersistentObjectCancelEventArgs : EventArgs
    {
        public PersistentObjectCancelEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; private set; }
        public bool Cancel { get; set; }
    }

    /// <summary>A span of time; setting Start keeps Duration, setting End changes it.</summary>
    public class TimeInterval
    {
        private TimeSpan m_duration;

        public TimeInterval() { }

        public TimeInterval(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; set; }

        public DateTime End
        {
            get { return Start + m_duration; }
            set { Duration = value - Start; }
        }

        public TimeSpan Duration
        {
            get { return m_duration; }
            set { m_duration = value < TimeSpan.Zero ? TimeSpan.Zero : value; }
        }
    }

    /// <summary>The intervals (one a day) that a view shows.</summary>
    public class TimeIntervalCollection : List<TimeInterval>
    {
        public DateTime Start { get { return Count == 0 ? DateTime.MinValue : this[0].Start; } }
        public DateTime End { get { return Count == 0 ? DateTime.MinValue : this[Count - 1].End; } }
    }

    /// <summary>Times of a day; setting Start keeps Duration.</summary>
    public class TimeOfDayInterval
    {
        private TimeSpan m_start;
        private TimeSpan m_duration;
        internal Action m_changed;

        public TimeOfDayInterval(TimeSpan start, TimeSpan end)
        {
            m_start = start;
            m_duration = end - start;
        }

        public TimeSpan Start
        {
            get { return m_start; }
            set { m_start = value; changed(); }
        }

        public TimeSpan End
        {
            get { return m_start + m_duration; }
            set { Duration = value - m_start; }
        }

        public TimeSpan Duration
        {
            get { return m_duration; }
            set { m_duration = value < TimeSpan.Zero ? TimeSpan.Zero : value; changed(); }
        }

        private void changed()
        {
            if (m_changed != null) m_changed();
        }
    }

    public class RecurrenceInfo
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public RecurrenceType Type { get; set; }
        /// <summary>
        /// Periodicity starts at 0 in this stub, while RecurrenceInfo in DevExpress starts it at 1.
        /// </summary>
        public int Periodicity { get; set; }
        public RecurrenceRange Range { get; set; }
        public int OccurrenceCount { get; set; }
    }

    /// <summary>Named values of an appointment; a missing name gives null.</summary>
    public class CustomFieldCollection
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        private readonly Appointment m_owner;

        internal CustomFieldCollection(Appointment owner)
        {
            m_owner = owner;
        }

        public object this[string name]
        {
            get
            {
                object value;
                return m_values.TryGetValue(name, out value) ? value : null;
            }
            set
            {
                m_values[name] = value;
                m_owner.OnChanged();
            }
        }
    }

    /// <summary>
    /// An appointment. Changes of one held by a storage are reported to it (AppointmentsChanged, repaint).
    /// A Pattern appointment is shown at its own Start and End; its RecurrenceInfo is not expanded.
    /// </summary>
    public class Appointment
    {
        private DateTime m_start;
        private TimeSpan m_duration;
        private bool m_allDay;
        private string m_subject = "", m_description = "", m_location = "";
        private int m_labelId, m_statusId;
        private object m_resourceId;
        private RecurrenceInfo m_recurrenceInfo;
        internal SchedulerStorage m_storage;

        public Appointment() : this(AppointmentType.Normal) { }

        public Appointment(AppointmentType type)
        {
            Type = type;
            CustomFields = new CustomFieldCollection(this);
        }

        public Appointment(DateTime start, DateTime end) : this()
        {
            m_start = start;
            End = end;
        }

        public AppointmentType Type { get; private set; }
        public CustomFieldCollection CustomFields { get; private set; }
        public RecurrenceInfo RecurrenceInfo { get { return m_recurrenceInfo ?? (m_recurrenceInfo = new RecurrenceInfo()); } }

        public DateTime Start
        {
            get { return m_start; }
            set { set(ref m_start, value); }
        }

        /// <summary>An End before Start moves Start to it.</summary>
        public DateTime End
        {
            get { return m_start + m_duration; }
            set
            {
                if (value < m_start) m_start = value;
                Duration = value - m_start;
            }
        }

        public TimeSpan Duration
        {
            get { return m_duration; }
            set { set(ref m_duration, value < TimeSpan.Zero ? TimeSpan.Zero : value); }
        }

        public bool AllDay { get { return m_allDay; } set { set(ref m_allDay, value); } }
        public string Subject { get { return m_subject; } set { set(ref m_subject, value); } }
        public string Description { get { return m_description; } set { set(ref m_description, value); } }
        public string Location { get { return m_location; } set { set(ref m_location, value); } }
        public int LabelId { get { return m_labelId; } set { set(ref m_labelId, value); } }
        public int StatusId { get { return m_statusId; } set { set(ref m_statusId, value); } }
        public object ResourceId { get { return m_resourceId; } set { set(ref m_resourceId, value); } }

        /// <summary>The same value as CustomFields["Tag"].</summary>
        public object Tag
        {
            get { return CustomFields["Tag"]; }
            set { CustomFields["Tag"] = value; }
        }

        /// <summary>Removes the appointment from its storage, which AppointmentDeleting may cancel.</summary>
        public void Delete()
        {
            if (m_storage != null) m_storage.Appointments.Remove(this);
        }

        private void set<T>(ref T field, T value)
        {
            field = value;
            OnChanged();
        }

        internal void OnChanged()
        {
            if (m_storage != null) m_storage.OnAppointmentChanged(this);
        }
    }

    public class AppointmentCollection : List<Appointment>
    {
    }

    public class AppointmentLabel
    {
        public AppointmentLabel(Color color, string displayName)
        {
            Color = color;
            DisplayName = displayName;
        }

        public Color Color { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>Labels by id (the position): seven to start with, ids 0 to 6.</summary>
    public class AppointmentLabelCollection : List<AppointmentLabel>
    {
        internal AppointmentLabelCollection()
        {
            // This stub starts with seven labels, ids 0 to 6. The DevExpress default collection
            // also has Needs Preparation, Birthday, Anniversary and Phone Call, so a LabelId of 7
            // to 10 gets a white background here.
            Add(new AppointmentLabel(Color.White, "None"));
            Add(new AppointmentLabel(Color.FromArgb(255, 204, 204), "Important"));
            Add(new AppointmentLabel(Color.FromArgb(204, 224, 255), "Business"));
            Add(new AppointmentLabel(Color.FromArgb(208, 240, 192), "Personal"));
            Add(new AppointmentLabel(Color.FromArgb(240, 232, 208), "Vacation"));
            Add(new AppointmentLabel(Color.FromArgb(248, 216, 168), "Must Attend"));
            Add(new AppointmentLabel(Color.FromArgb(208, 240, 248), "Travel Required"));
        }
    }

    public class AppointmentStorage
    {
        private readonly SchedulerStorage m_owner;
        private readonly AppointmentCollection m_items = new AppointmentCollection();
        private readonly AppointmentLabelCollection m_labels = new AppointmentLabelCollection();

        internal AppointmentStorage(SchedulerStorage owner)
        {
            m_owner = owner;
        }

        public AppointmentCollection Items { get { return m_items; } }
        public AppointmentLabelCollection Labels { get { return m_labels; } }
        public int Count { get { return m_items.Count; } }

        public int Add(Appointment app)
        {
            if (app.m_storage == m_owner) return m_items.IndexOf(app);
            if (app.m_storage != null) app.m_storage.Appointments.detach(app);
            app.m_storage = m_owner;
            m_items.Add(app);
            m_owner.OnChanged();
            return m_items.Count - 1;
        }

        /// <summary>Removes the appointment unless AppointmentDeleting cancels it.</summary>
        public void Remove(Appointment app)
        {
            if (app == null || app.m_storage != m_owner || !m_owner.CanDelete(app)) return;
            detach(app);
            m_owner.OnDeleted(new ArrayList { app });
        }

        /// <summary>Removes every appointment whose deletion AppointmentDeleting lets through.</summary>
        public void Clear()
        {
            ArrayList removed = new ArrayList();
            foreach (Appointment app in m_items.ToArray())
            {
                if (m_owner.CanDelete(app))
                {
                    detach(app);
                    removed.Add(app);
                }
            }
            m_owner.OnDeleted(removed);
        }

        private void detach(Appointment app)
        {
            m_items.Remove(app);
            app.m_storage = null;
        }
    }

    public class Resource
    {
        private string m_caption;
        internal SchedulerStorage m_storage;

        public Resource() : this(null, "") { }

        public Resource(object id, string caption)
        {
            Id = id;
            m_caption = caption;
        }

        public object Id { get; set; }

        public string Caption
        {
            get { return m_caption; }
            set
            {
                if (m_caption == value) return;
                m_caption = value;
                if (m_storage != null) m_storage.OnChanged();
            }
        }
    }

    public class ResourceCollection : List<Resource>
    {
    }

    /// <summary>The resources; with SchedulerGroupType.Resource each is a column, in this order.</summary>
    public class ResourceStorage
    {
        private readonly SchedulerStorage m_owner;
        private readonly ResourceCollection m_items = new ResourceCollection();

        internal ResourceStorage(SchedulerStorage owner)
        {
            m_owner = owner;
        }

        public ResourceCollection Items { get { return m_items; } }
        public int Count { get { return m_items.Count; } }

        public int Add(Resource resource)
        {
            resource.m_storage = m_owner;
            m_items.Add(resource);
            m_owner.OnChanged();
            return m_items.Count - 1;
        }

        public void Remove(Resource resource)
        {
            if (!m_items.Remove(resource)) return;
            resource.m_storage = null;
            m_owner.OnChanged();
        }
    }

    /// <summary>
    /// Holds appointments and resources. Between BeginUpdate and EndUpdate the change notices
    /// (AppointmentsChanged and the repaint of the bound controls) are collected and given once at the end.
    /// </summary>
    public class SchedulerStorage : Component, ISupportInitialize
    {
        private int m_lockCount;
        private bool m_changed;
        private readonly HashSet<Appointment> m_changedApps = new HashSet<Appointment>();

        public SchedulerStorage()
        {
            Appointments = new AppointmentStorage(this);
            Resources = new ResourceStorage(this);
        }

        public SchedulerStorage(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public AppointmentStorage Appointments { get; private set; }
        public ResourceStorage Resources { get; private set; }

        public event PersistentObjectsEventHandler AppointmentsChanged;
        public event PersistentObjectsEventHandler AppointmentsDeleted;
        public event PersistentObjectCancelEventHandler AppointmentDeleting;
        internal event EventHandler Changed;

        public void BeginUpdate()
        {
            m_lockCount++;
        }

        public void EndUpdate()
        {
            if (m_lockCount > 0 && --m_lockCount == 0) flush();
        }

        void ISupportInitialize.BeginInit()
        {
            BeginUpdate();
        }

        void ISupportInitialize.EndInit()
        {
            EndUpdate();
        }

        internal bool CanDelete(Appointment app)
        {
            if (AppointmentDeleting == null) return true;
            PersistentObjectCancelEventArgs e = new PersistentObjectCancelEventArgs(app);
            AppointmentDeleting(this, e);
            return !e.Cancel;
        }

        internal void OnDeleted(ArrayList removed)
        {
            if (removed.Count == 0) return;
            foreach (Appointment app in removed) m_changedApps.Remove(app);
            if (AppointmentsDeleted != null) AppointmentsDeleted(this, new PersistentObjectsEventArgs(removed));
            OnChanged();
        }

        internal void OnAppointmentChanged(Appointment app)
        {
            m_changedApps.Add(app);
            OnChanged();
        }

        internal void OnChanged()
        {
            m_changed = true;
            if (m_lockCount == 0) flush();
        }

        private void flush()
        {
            if (m_changedApps.Count > 0)
            {
                ArrayList apps = new ArrayList(new List<Appointment>(m_changedApps));
                m_changedApps.Clear();
                if (AppointmentsChanged != null) AppointmentsChanged(this, new PersistentObjectsEventArgs(apps));
            }
            if (m_changed)
            {
                m_changed = false;
                if (Changed != null) Changed(this, EventArgs.Empty);
            }
        }
    }
}
