using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraScheduler;

namespace Quest.JobManagement.UI.Console
{
    /// <summary>
    /// A server shown on the calendar: its resource (column) and the bounds of the separator before
    /// that column, which the resource header's drawing sets.
    /// </summary>
    public class ServerStorage
    {
        private readonly IServer m_server;
        private readonly Resource m_resource;
        private readonly double m_deltaMinutes;

        public ServerStorage(IServer server, Resource resource)
        {
            m_server = server;
            m_resource = resource;
            server.RefreshServerDateTime();
            m_deltaMinutes = Math.Round((server.ServerDateTime - DateTime.Now).TotalMinutes);
        }

        public IServer Server
        {
            get { return m_server; }
        }

        public Resource Resource
        {
            get { return m_resource; }
        }

        /// <summary>
        /// How far the server's clock is ahead of the local one, in whole minutes (negative when behind).
        /// </summary>
        public double DeltaMinutes
        {
            get { return m_deltaMinutes; }
        }

        public int Left { get; set; }

        public int Right { get; set; }
    }

    /// <summary>
    /// The servers on the calendar, each with its resource in the scheduler storage. A server is
    /// known by its name.
    /// </summary>
    public class ServerStorageCollection : IEnumerable<ServerStorage>
    {
        private readonly SchedulerStorage m_storage;
        private readonly List<ServerStorage> m_items = new List<ServerStorage>();
        private int m_nextId;

        public event EventHandler CollectionChanged;

        public ServerStorageCollection(SchedulerStorage storage)
        {
            m_storage = storage;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public ServerStorage this[IServer server]
        {
            get { return server == null ? null : m_items.Find(ss => string.Equals(ss.Server.Name, server.Name, StringComparison.OrdinalIgnoreCase)); }
        }

        public ServerStorage this[Resource resource]
        {
            get { return resource == null ? null : m_items.Find(ss => ss.Resource == resource || Equals(ss.Resource.Id, resource.Id)); }
        }

        /// <summary>
        /// Adds the server with a new resource unless it is there already; gives its resource id.
        /// </summary>
        public int Add(IServer server)
        {
            ServerStorage ss = this[server];
            if (ss == null)
            {
                ss = new ServerStorage(server, new Resource(m_nextId++, server.Name));
                m_items.Add(ss);
                m_storage.Resources.Add(ss.Resource);
                onCollectionChanged();
            }
            return (int)ss.Resource.Id;
        }

        public void Remove(ServerStorage ss)
        {
            if (m_items.Remove(ss))
            {
                m_storage.Resources.Remove(ss.Resource);
                onCollectionChanged();
            }
        }

        public int IndexOf(ServerStorage ss)
        {
            return m_items.IndexOf(ss);
        }

        public ServerStorage GetStorageByResurceId(int id)
        {
            return m_items.Find(ss => Equals(ss.Resource.Id, id));
        }

        public IEnumerator<ServerStorage> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void onCollectionChanged()
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, EventArgs.Empty);
            }
        }
    }
}
