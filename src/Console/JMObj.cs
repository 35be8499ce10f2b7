/*
 * Base item for console lists, keeping a checked flag and a display name in protected fields. Both
 * properties are virtual, so a subclass such as JMServer can redirect them to other storage.
 */
using System;
using System.Windows.Forms;
using Quest.JobManagement.UI.Resources;
using Quest.JobManagement.UI.Console.PaneHolder;

namespace Quest.JobManagement.UI.Console
{
    public class JMObj
    {
        #region Own

        protected bool m_Checked = false;
        protected string m_strName = "";


        #endregion

        #region Interface

        public JMObj()
        {
        }

        public virtual bool Checked
        {
            get { return m_Checked; }
            set { m_Checked = value; }
        }
        public virtual string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }



        #endregion
    }
}
