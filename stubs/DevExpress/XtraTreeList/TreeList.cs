// Stand-in for the DevExpress WinForms controls, which no package registry serves: a plain tree list
// that lays out and paints its nodes, written from Quest.JobManagement.UI's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
    public delegate void CalcNodeHeightEventHandler(object sender, CalcNodeHeightEventArgs e);

    public class CalcNodeHeightEventArgs : EventArgs
    {
        public CalcNodeHeightEventArgs(TreeListNode node, int nodeHeight)
        {
            Node = node;
            NodeHeight = nodeHeight;
        }

        public TreeListNode Node { get; private set; }
        public int NodeHeight { get; set; }
    }

    public class TreeListOptionsBehavior
    {
        public TreeListOptionsBehavior()
        {
            AutoNodeHeight = true;
        }

        /// <summary>On: a node is as high as its cells' text; off: RaiseCalcNodeHeight decides.</summary>
        public bool AutoNodeHeight { get; set; }
    }

    /// <summary>
    /// Shows its nodes one under another, all expanded, children indented, under a header of the
    /// shown columns (VisibleIndex &gt;= 0). No scrolling, editing or focus.
    /// </summary>
    public class TreeList : Control
    {
        private const int Indent = 16;
        private readonly TreeListNodes m_nodes = new TreeListNodes();
        private readonly TreeListColumnCollection m_columns = new TreeListColumnCollection();
        private readonly TreeListOptionsBehavior m_optionsBehavior = new TreeListOptionsBehavior();
        private readonly Dictionary<TreeListNode, Rectangle> m_bounds = new Dictionary<TreeListNode, Rectangle>();

        public TreeList()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public TreeListNodes Nodes { get { return m_nodes; } }
        public TreeListColumnCollection Columns { get { return m_columns; } }
        public TreeListOptionsBehavior OptionsBehavior { get { return m_optionsBehavior; } }

        public event CalcNodeHeightEventHandler CalcNodeHeight;

        /// <summary>Adds a node under parentNode (null: at the top); nodeData holds the column values.</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            TreeListNode node = new TreeListNode(this, parentNode, nodeData as object[] ?? new[] { nodeData });
            (parentNode != null ? parentNode.Nodes : m_nodes).Add(node);
            Invalidate();
            return node;
        }

        protected virtual void RaiseCalcNodeHeight(TreeListNode node, ref int nodeHeight)
        {
            CalcNodeHeightEventArgs e = new CalcNodeHeightEventArgs(node, nodeHeight);
            if (CalcNodeHeight != null) CalcNodeHeight(this, e);
            nodeHeight = e.NodeHeight;
        }

        /// <summary>The node's row as laid out now; empty for a node of another list.</summary>
        public Rectangle GetNodeBounds(TreeListNode node)
        {
            LayoutNodes();
            Rectangle r;
            return m_bounds.TryGetValue(node, out r) ? r : Rectangle.Empty;
        }

        private int HeaderHeight { get { return Font.Height + 6; } }

        private List<TreeListColumn> ShownColumns
        {
            get { return m_columns.Where(c => c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex).ToList(); }
        }

        private void LayoutNodes()
        {
            m_bounds.Clear();
            int y = HeaderHeight;
            LayoutNodes(m_nodes, ShownColumns, ref y);
        }

        private void LayoutNodes(TreeListNodes nodes, List<TreeListColumn> columns, ref int y)
        {
            foreach (TreeListNode node in nodes)
            {
                int height = Font.Height + 4;
                if (m_optionsBehavior.AutoNodeHeight)
                {
                    int x = node.Level * Indent;
                    foreach (TreeListColumn c in columns)
                    {
                        Size size = TextRenderer.MeasureText(Convert.ToString(node[c]), Font, new Size(Math.Max(1, c.Width - x), 0), TextFormatFlags.WordBreak);
                        height = Math.Max(height, size.Height + 4);
                        x = 0;
                    }
                }
                else
                {
                    RaiseCalcNodeHeight(node, ref height);
                }
                m_bounds[node] = new Rectangle(0, y, ClientSize.Width, height);
                y += height;
                LayoutNodes(node.Nodes, columns, ref y);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(SystemColors.Window);
            LayoutNodes();
            List<TreeListColumn> columns = ShownColumns;
            int x = 0;
            foreach (TreeListColumn c in columns)
            {
                Rectangle r = new Rectangle(x, 0, c.Width, HeaderHeight);
                g.FillRectangle(SystemBrushes.Control, r);
                ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
                TextRenderer.DrawText(g, c.Caption, Font, r, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                x += c.Width;
            }
            foreach (KeyValuePair<TreeListNode, Rectangle> pair in m_bounds)
            {
                Rectangle row = pair.Value;
                int left = pair.Key.Level * Indent;
                x = 0;
                foreach (TreeListColumn c in columns)
                {
                    Rectangle cell = new Rectangle(x + left, row.Y, c.Width - left, row.Height);
                    TextRenderer.DrawText(g, Convert.ToString(pair.Key[c]), Font, cell, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    x += c.Width;
                    left = 0;
                }
                g.DrawLine(SystemPens.ControlLight, row.Left, row.Bottom - 1, row.Right, row.Bottom - 1);
            }
            base.OnPaint(e);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        internal TreeListColumn(int absoluteIndex)
        {
            AbsoluteIndex = absoluteIndex;
            VisibleIndex = -1;
            Width = 75;
        }

        /// <summary>The index of this column's value in the nodes' data.</summary>
        public int AbsoluteIndex { get; private set; }
        public string Caption { get; set; }
        /// <summary>Position among the shown columns; -1 hides the column.</summary>
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
    }

    public class TreeListColumnCollection : ReadOnlyCollection<TreeListColumn>
    {
        internal TreeListColumnCollection()
            : base(new List<TreeListColumn>())
        {
        }

        /// <summary>
        /// Columns can only be added in this stub, and each one's AbsoluteIndex is the count before
        /// it. DevExpress's column collection can also remove columns.
        /// </summary>
        public TreeListColumn Add()
        {
            TreeListColumn column = new TreeListColumn(Count);
            Items.Add(column);
            return column;
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private readonly object[] m_data;
        private readonly TreeListNodes m_nodes = new TreeListNodes();

        internal TreeListNode(TreeList treeList, TreeListNode parentNode, object[] data)
        {
            TreeList = treeList;
            ParentNode = parentNode;
            m_data = data;
        }

        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; private set; }
        public TreeListNodes Nodes { get { return m_nodes; } }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

        /// <summary>The node's value in the column, null where its data has none.</summary>
        public object this[Columns.TreeListColumn column]
        {
            // The indexer is read-only in this stub, so a node keeps the values given to
            // AppendNode. In DevExpress a node's cell values can also be set through its indexer.
            get { return column.AbsoluteIndex < m_data.Length ? m_data[column.AbsoluteIndex] : null; }
        }
    }

    public class TreeListNodes : ReadOnlyCollection<TreeListNode>
    {
        internal TreeListNodes()
            : base(new List<TreeListNode>())
        {
        }

        internal void Add(TreeListNode node)
        {
            Items.Add(node);
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>Work done on each node of a tree list.</summary>
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);

        public virtual bool NeedsVisitChildren(TreeListNode node)
        {
            return true;
        }
    }
}
