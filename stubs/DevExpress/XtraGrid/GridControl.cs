// Stand-in for the DevExpress WinForms controls, which no package registry serves: the grid control,
// its view registration and base view, written from Quest.JobManagement.UI's callers, with plain painting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControlNavigator
    {
        public string Name { get; set; }
    }

    /// <summary>Shows the rows of DataSource (an IList; row handle = index) through its MainView.</summary>
    public class GridControl : Control, ISupportInitialize
    {
        private readonly InfoCollection m_infos = new InfoCollection();
        private readonly List<BaseView> m_views = new List<BaseView>();
        private readonly GridControlNavigator m_navigator = new GridControlNavigator();
        private BaseView m_mainView;
        private object m_dataSource;

        public GridControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            RegisterAvailableViewsCore(m_infos);
            MainView = CreateDefaultView();
        }

        public List<BaseView> ViewCollection { get { return m_views; } }
        /// <summary>
        /// In this stub the navigator only holds a name. Nothing draws it or reacts to it, whereas
        /// DevExpress shows navigation buttons inside the grid.
        /// </summary>
        public GridControlNavigator EmbeddedNavigator { get { return m_navigator; } }
        internal IList Rows { get; private set; }

        public BaseView MainView
        {
            get { return m_mainView; }
            set
            {
                m_mainView = value;
                if (value != null) value.GridControl = this;
                Invalidate();
            }
        }

        public object DataSource
        {
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                // Only an IList gives rows in this stub. DevExpress also binds a DataTable or
                // another IListSource through its list, but here such a source leaves Rows null,
                // so the grid shows no rows. Row handles are plain indexes into this list, with no
                // sorting or grouping between them.
                Rows = value as IList;
                GridView view = m_mainView as GridView;
                if (view != null) view.DataChanged();
                Invalidate();
            }
        }

        protected virtual void RegisterAvailableViewsCore(InfoCollection collection)
        {
            collection.Add(new GridInfoRegistrator());
        }

        protected virtual BaseView CreateDefaultView()
        {
            return CreateView("GridView");
        }

        public BaseView CreateView(string viewName)
        {
            BaseView view = Find(viewName).CreateView(this);
            view.GridControl = this;
            return view;
        }

        internal BaseViewInfo CreateViewInfo(BaseView view)
        {
            return Find(view.RegisteredName).CreateViewInfo(view);
        }

        private GridInfoRegistrator Find(string viewName)
        {
            GridInfoRegistrator info = m_infos.Find(r => r.ViewName == viewName);
            if (info == null) throw new ArgumentException("No view is registered as " + viewName);
            return info;
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
            Invalidate();
        }

        private GridView View { get { return m_mainView as GridView; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Window);
            if (View != null) View.Draw(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            if (View != null) View.OnGridMouse(0, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (View != null) View.OnGridMouse(1, e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (View != null) View.OnGridMouse(2, e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (View != null) View.TopRowIndex -= Math.Sign(e.Delta);
        }

        /// <summary>
        /// Only key-up is passed on, to the view's KeyUp event. This stub has no arrow-key or Tab
        /// movement between cells, unlike DevExpress.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (View != null) View.RaiseKeyUp(e);
        }
    }
}

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>The view kinds a grid can create, each found by its ViewName.</summary>
    public class InfoCollection : List<GridInfoRegistrator>
    {
    }

    public class GridInfoRegistrator
    {
        public virtual string ViewName { get { return "GridView"; } }

        public virtual BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new Views.Grid.ViewInfo.GridViewInfo((GridView)view);
        }

        public virtual BaseView CreateView(GridControl grid)
        {
            return new GridView();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Auto, Always, Never }

    public class BaseView : Component, ISupportInitialize
    {
        private int m_lock;

        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        protected virtual string ViewName { get { return "BaseView"; } }
        internal string RegisteredName { get { return ViewName; } }
        internal BaseViewInfo ViewInfo { get; set; }

        public void BeginInit()
        {
            m_lock++;
        }

        public void EndInit()
        {
            if (--m_lock <= 0)
            {
                m_lock = 0;
                Changed();
            }
        }

        /// <summary>Repaints the grid unless the view is being initialized.</summary>
        protected void Changed()
        {
            if (m_lock == 0 && GridControl != null) GridControl.Invalidate();
        }
    }

    public class GridCell
    {
        public GridCell(int rowHandle, Columns.GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; private set; }
        public Columns.GridColumn Column { get; private set; }
    }

    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(Graphics graphics, Rectangle bounds)
        {
            Graphics = graphics;
            Bounds = bounds;
        }

        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>Raised before a cell is painted; Appearance.BackColor is the colour it gets.</summary>
    public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
    {
        public RowCellCustomDrawEventArgs(Graphics graphics, Rectangle bounds, int rowHandle, Columns.GridColumn column, Utils.AppearanceObject appearance)
            : base(graphics, bounds)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; private set; }
        public Columns.GridColumn Column { get; private set; }
        public Utils.AppearanceObject Appearance { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    public class BaseViewInfo
    {
        public BaseViewInfo(BaseView view)
        {
            View = view;
        }

        public BaseView View { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        public GridColumn()
        {
            VisibleIndex = -1;
            Width = 75;
        }

        public string Caption { get; set; }
        /// <summary>Position among the shown columns; -1 hides the column.</summary>
        public int VisibleIndex { get; set; }
        /// <summary>Least width; the grid spreads the columns over its width.</summary>
        public int Width { get; set; }
        /// <summary>
        /// ColumnEdit is only stored in this stub. Cells are never edited or drawn through the
        /// repository item, as they are in DevExpress.
        /// </summary>
        public XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }
    }

    public class GridColumnCollection : List<GridColumn>
    {
        public GridColumn Add()
        {
            GridColumn column = new GridColumn();
            Add(column);
            return column;
        }
    }
}
