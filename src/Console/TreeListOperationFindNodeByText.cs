/*
 * Tree-list traversal operation that records a node whose text in one column begins with a given
 * prefix. Once a node is recorded, NeedsVisitChildren stops the traversal from descending into
 * children. Read Node after the traversal.
 */
using System;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;

namespace Quest.JobManagement.UI.Console
{
    class TreeListOperationFindNodeByText : TreeListOperation
    {
        private TreeListNode m_foundNode;
        private TreeListColumn m_column;
        private string m_substr;

        public TreeListOperationFindNodeByText(TreeListColumn column, string substr)
        {
            m_foundNode = null;
            m_column = column;
            m_substr = substr;
        }
        public override void Execute(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // A node with no value in this column reads as empty text.
            string str = Convert.ToString(node[m_column]);

            // This is a case-sensitive prefix test. An empty prefix matches the first visited
            // node, and any later Execute call that matches replaces the recorded node.
            if (str.StartsWith(m_substr))
                m_foundNode = node;
        }

        public override bool NeedsVisitChildren(TreeListNode node)
        {
            return m_foundNode == null;
        }

        public TreeListNode Node 
        { 
            get
            {
                return m_foundNode;
            }
        }
    }
}
