using System;
using System.Collections.Generic;

namespace Quest.JobManagement
{
    /// <summary>
    /// A list of model objects; this[name] finds one by its name and gives null when there is none.
    /// </summary>
    public class JMCol<T> : List<T> where T : class
    {
        private readonly Func<T, string> m_name;

        protected JMCol(Func<T, string> name)
        {
            m_name = name;
        }

        public T this[string name]
        {
            get { return m_name == null ? null : Find(i => m_name(i) == name); }
        }
    }

    public class ServerCol : JMCol<IServer>, IServerCol
    {
        public ServerCol() : base(s => s.Name) { }
    }

    public class JobCol : JMCol<IJob>, IJobCol
    {
        public JobCol() : base(j => j.Name) { }
    }

    public class JobHistoryCol : JMCol<IJobHistory>, IJobHistoryCol
    {
        public JobHistoryCol() : base(h => h.JobName) { }
    }

    public class ScheduleCol : JMCol<ISchedule>, IScheduleCol
    {
        public ScheduleCol() : base(s => s.Name) { }
    }

    public class JobExecuteCol : JMCol<IJobExecute>, IJobExecuteCol
    {
        public JobExecuteCol() : base(null) { }
    }
}

namespace Quest.JobManagement.Factory
{
    /// <summary>
    /// Makes the collections the library hands back to its caller.
    /// </summary>
    public class JMFactory
    {
        private static readonly JMFactory s_factory = new JMFactory();

        public static JMFactory Factory
        {
            get { return s_factory; }
        }

        public IServerCol ServerColCreate()
        {
            return new ServerCol();
        }
    }
}
