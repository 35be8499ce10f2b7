/*
 * Tree list whose node heights can be pinned. Automatic node height is off, and once IsToad is
 * true every node takes CustomHeight instead of the base height calculation.
 */
using DevExpress.XtraTreeList;

namespace Quest.JobManagement.UI.Console
{
    public class InternalXtraTreeList : TreeList
    {
        public InternalXtraTreeList()
        {
            this.OptionsBehavior.AutoNodeHeight = false;
        }

        private bool m_isToad = false;

        public bool IsToad
        {
            get
            {
                return m_isToad;
            }
            // Any assignment, true or false, fixes CustomHeight at 16; before the first assignment
            // it is 0.
            set
            {
                m_isToad = value;
                m_customHeight = 16;
            }
        }

        int m_customHeight = 0;
        public int CustomHeight
        {
            get
            {
                return m_customHeight;
            }
        }

        protected override void RaiseCalcNodeHeight(DevExpress.XtraTreeList.Nodes.TreeListNode node, ref int nodeHeight)
        {
            if(IsToad)
                nodeHeight = CustomHeight;
            else
                base.RaiseCalcNodeHeight(node, ref nodeHeight);
        }
    }
}
