/*
 * Runs a delegate on a new thread and reports its outcome on the owner control's UI thread. Invoke
 * wraps the call in a ThreadWrapper and starts it. The wrapper calls the method by reflection and
 * passes its return value to OnComplete, or passes the exception to OnExceptionOccurred. Both hand
 * the event to Control.Invoke, so handlers run on the owner's thread and the worker waits until
 * they finish. ThreadHelperWithProgress adds a Progress event raised in the same way.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace Quest.JobManagement.UI.Console
{
    public class ThreadHelper
    {
        /// <summary>
        /// Control whose thread runs every event handler; its handle must exist for Control.Invoke
        /// to work.
        /// </summary>
        protected Control m_owner;
       
        public event CompleteEventHandler Complete;
        public event ExceptionEventHandler ExceptionOccurred;

        public ThreadHelper(Control owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Only the most recent run is tracked. A second Invoke replaces it, and Stop then reaches
        /// only that newer thread.
        /// </summary>
        private ThreadWrapper m_wrapper;

        /// <summary>
        /// The arguments go to the method in order through reflection. A wrong count or wrong types
        /// surface as an exception reported through ExceptionOccurred, not thrown to the caller.
        /// </summary>
        public void Invoke(Delegate methodDelegate, params object[] args)
        {
            m_wrapper = new ThreadWrapper(this, methodDelegate, args);
            m_wrapper.Start();
        }

        public void Stop()
        {
            if (m_wrapper != null)
            {
                m_wrapper.Stop();
            }
        }

        internal void OnComplete(object retVal)
        {
            if (Complete != null)
            {
                // For a void method retVal is null. Without subscribers the result is dropped
                // silently.
                m_owner.Invoke(Complete, new object[] {this, retVal});
            }
        }

        internal void OnExceptionOccurred(Exception ex)
        {
            if (ExceptionOccurred != null)
            {
                m_owner.Invoke(ExceptionOccurred, new object[] { this, ex });
            }
        }

        private class ThreadWrapper
        {
            private Thread m_thread;
            private ThreadHelper m_threadHelper;
            private Delegate m_methodDelegate;
            private object[] m_args;

            public ThreadWrapper(ThreadHelper helper, Delegate methodDelegate, object[] args)
            {
                m_threadHelper = helper;
                m_methodDelegate = methodDelegate;
                m_args = args;
            }

            public void DoWork()
            {
                try
                {
                    // MethodInfo.Invoke wraps exceptions from the called method in
                    // TargetInvocationException, so its inner exception is reported below. Any
                    // other exception (from Complete, or an abort by Stop) is reported as it is.
                    object retVal = m_methodDelegate.Method.Invoke(m_methodDelegate.Target, m_args);
                    m_threadHelper.OnComplete(retVal);
                }
                catch (Exception ex)
                {
                    m_threadHelper.OnExceptionOccurred(ex is System.Reflection.TargetInvocationException ? ex.InnerException : ex);
                }
            }

            public void Start()
            {
                // A new Thread is a foreground thread by default, so a run still in progress keeps
                // the process alive.
                m_thread = new Thread(DoWork);
                m_thread.Start();
            }

            public void Stop()
            {
                if (m_thread != null)
                {
                    // Abort raises ThreadAbortException inside DoWork, which its catch block
                    // reports through ExceptionOccurred.
                    m_thread.Abort();
                }
            }
        }

        public delegate void CompleteEventHandler(object sender, object retVal);

        public delegate void ExceptionEventHandler(object sender, Exception ex);
    }

    public class ThreadHelperWithProgress : ThreadHelper
    {
        public ThreadHelperWithProgress(Control owner):base(owner) { }

        public event ProgressEventHandler Progress;

        /// <summary>
        /// Public so the running method can report progress; the args are delivered on the owner's
        /// UI thread, and the worker waits meanwhile.
        /// </summary>
        public void OnProgress(ProgressArgs args)
        {
            if (Progress != null)
            {
                m_owner.Invoke(Progress, new object[] { this, args });
            }
        }
    }
}
