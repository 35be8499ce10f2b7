// Stand-in for the DevExpress WinForms controls, which no package registry serves: the grid view with
// cell selection, its layout (view info) and hit test, written from Quest.JobManagement.UI's callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus }
    public enum GridMultiSelectMode { RowSelect, CellSelect }
    [Flags]
    public enum ScrollStyleFlags { None = 0, LiveVertScroll = 1, LiveHorzScroll = 2 }

    public class GridViewAppearances
    {
        private readonly AppearanceObject m_selectedRow = new AppearanceObject();
        public AppearanceObject SelectedRow { get { return m_selectedRow; } }
    }

    /// <summary>
    /// In this stub, these option classes and the Options properties of GridView are only stored,
    /// and nothing reads them. In DevExpress they switch editing, sorting, grouping, filtering,
    /// menus, hints, printing and selection behaviour.
    /// </summary>
    public class GridOptionsBehavior
    {
        public bool AutoUpdateTotalSummary { get; set; }
        public bool Editable { get; set; }
        public bool ImmediateUpdateRowPosition { get; set; }
        public bool KeepGroupExpandedOnSorting { get; set; }
        public bool SmartVertScrollBar { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; }
        public bool AllowColumnResizing { get; set; }
        public bool AllowFilter { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowSort { get; set; }
    }

    public class GridOptionsDetail
    {
        public bool AllowZoomDetail { get; set; }
        public bool SmartDetailExpand { get; set; }
    }

    public class GridOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; }
        public bool AllowFilterEditor { get; set; }
        public bool AllowMRUFilterList { get; set; }
    }

    public class GridOptionsHint
    {
        public bool ShowCellHints { get; set; }
        public bool ShowColumnHeaderHints { get; set; }
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; }
        public bool EnableFooterMenu { get; set; }
        public bool EnableGroupPanelMenu { get; set; }
    }

    public class GridOptionsNavigation
    {
        public bool AutoMoveRowFocus { get; set; }
        public bool UseTabKey { get; set; }
    }

    public class GridOptionsPrint
    {
        public bool AutoWidth { get; set; }
        public bool ExpandAllGroups { get; set; }
        public bool PrintFooter { get; set; }
        public bool PrintGroupFooter { get; set; }
        public bool PrintHeader { get; set; }
        public bool PrintHorzLines { get; set; }
        public bool PrintVertLines { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedRow { get; set; }
        public bool EnableAppearanceHideSelection { get; set; }
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; }
    }

    public class IndicatorObjectInfoArgs
    {
        public string DisplayText { get; set; }
    }

    /// <summary>Raised before a row indicator is painted; the grid then draws Info.DisplayText.</summary>
    public class RowIndicatorCustomDrawEventArgs : CustomDrawEventArgs
    {
        private readonly IndicatorObjectInfoArgs m_info = new IndicatorObjectInfoArgs();

        public RowIndicatorCustomDrawEventArgs(Graphics graphics, Rectangle bounds, int rowHandle)
            : base(graphics, bounds)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; private set; }
        public IndicatorObjectInfoArgs Info { get { return m_info; } }
    }

    /// <summary>
    /// A grid of cells selected one by one: a click selects a cell, Ctrl+click toggles one,
    /// Shift+click selects the rectangle from the last clicked cell, a drag over cells a rectangle.
    /// </summary>
    public class GridView : BaseView
    {
        private readonly GridColumnCollection m_columns = new GridColumnCollection();
        private readonly GridViewAppearances m_appearance = new GridViewAppearances();
        private HashSet<(int, GridColumn)> m_selected = new HashSet<(int, GridColumn)>();
        private HashSet<(int, GridColumn)> m_dragBase;
        private (int, GridColumn) m_anchor;
        private int m_topRow;

        public GridView()
        {
            IndicatorWidth = -1;
            OptionsBehavior = new GridOptionsBehavior();
            OptionsCustomization = new GridOptionsCustomization();
            OptionsDetail = new GridOptionsDetail();
            OptionsFilter = new GridOptionsFilter();
            OptionsHint = new GridOptionsHint();
            OptionsMenu = new GridOptionsMenu();
            OptionsNavigation = new GridOptionsNavigation();
            OptionsPrint = new GridOptionsPrint();
            OptionsSelection = new GridOptionsSelection();
            OptionsView = new GridOptionsView();
        }

        protected override string ViewName { get { return "GridView"; } }

        public GridColumnCollection Columns { get { return m_columns; } }
        public GridViewAppearances Appearance { get { return m_appearance; } }
        public int ColumnPanelRowHeight { get; set; }
        public int RowHeight { get; set; }
        /// <summary>Width of the row indicator; negative gives a narrow default.</summary>
        public int IndicatorWidth { get; set; }
        /// <summary>
        /// Focus-rectangle and scroll settings are only stored here. This stub draws no focus
        /// rectangle and no scroll bars. Rows move only through the mouse wheel or TopRowIndex.
        /// </summary>
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public int HorzScrollStep { get; set; }
        public ScrollVisibility HorzScrollVisibility { get; set; }
        public ScrollVisibility VertScrollVisibility { get; set; }
        public ScrollStyleFlags ScrollStyle { get; set; }
        public GridOptionsBehavior OptionsBehavior { get; private set; }
        public GridOptionsCustomization OptionsCustomization { get; private set; }
        public GridOptionsDetail OptionsDetail { get; private set; }
        public GridOptionsFilter OptionsFilter { get; private set; }
        public GridOptionsHint OptionsHint { get; private set; }
        public GridOptionsMenu OptionsMenu { get; private set; }
        public GridOptionsNavigation OptionsNavigation { get; private set; }
        public GridOptionsPrint OptionsPrint { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        public GridOptionsView OptionsView { get; private set; }

        public event EventHandler<RowCellCustomDrawEventArgs> CustomDrawCell;
        public event EventHandler<RowIndicatorCustomDrawEventArgs> CustomDrawRowIndicator;
        public event EventHandler TopRowChanged;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event KeyEventHandler KeyUp;

        public int RowCount
        {
            get { return GridControl != null && GridControl.Rows != null ? GridControl.Rows.Count : 0; }
        }

        public int TopRowIndex
        {
            get { return m_topRow; }
            set
            {
                value = Math.Max(0, Math.Min(value, RowCount - 1));
                if (value == m_topRow) return;
                m_topRow = value;
                Changed();
                if (TopRowChanged != null) TopRowChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This stub adds the cell whatever OptionsSelection says. DevExpress selects individual
        /// cells only when multiple selection in cell mode is turned on.
        /// </summary>
        public void SelectCell(int rowHandle, GridColumn column)
        {
            if (rowHandle >= 0 && rowHandle < RowCount && column != null) m_selected.Add((rowHandle, column));
            Changed();
        }

        /// <summary>Selects the rectangle between two cells, columns taken by VisibleIndex.</summary>
        public void SelectCells(int startRowHandle, GridColumn startColumn, int endRowHandle, GridColumn endColumn)
        {
            int c1 = Math.Min(startColumn.VisibleIndex, endColumn.VisibleIndex), c2 = Math.Max(startColumn.VisibleIndex, endColumn.VisibleIndex);
            for (int r = Math.Max(0, Math.Min(startRowHandle, endRowHandle)); r <= Math.Max(startRowHandle, endRowHandle) && r < RowCount; r++)
            {
                foreach (GridColumn c in m_columns)
                {
                    if (c.VisibleIndex >= 0 && c.VisibleIndex >= c1 && c.VisibleIndex <= c2) m_selected.Add((r, c));
                }
            }
            Changed();
        }

        public void UnselectRow(int rowHandle)
        {
            m_selected.RemoveWhere(c => c.Item1 == rowHandle);
            Changed();
        }

        public bool IsCellSelected(int rowHandle, GridColumn column)
        {
            return m_selected.Contains((rowHandle, column));
        }

        public GridCell[] GetSelectedCells()
        {
            return m_selected.OrderBy(c => c.Item1).ThenBy(c => c.Item2.VisibleIndex).Select(c => new GridCell(c.Item1, c.Item2)).ToArray();
        }

        public void RefreshData()
        {
            TopRowIndex = m_topRow;
            Changed();
        }

        internal void DataChanged()
        {
            m_selected.Clear();
            m_anchor = (0, null);
            m_topRow = 0;
            Changed();
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            if (GridControl == null) return new GridHitInfo();
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                return Layout(g).CalcHitInfo(pt);
            }
        }

        private GridViewInfo Layout(Graphics g)
        {
            if (ViewInfo == null) ViewInfo = GridControl.CreateViewInfo(this);
            GridViewInfo info = (GridViewInfo)ViewInfo;
            info.Calc(g, GridControl.ClientRectangle, GridControl.Font);
            return info;
        }

        /// <summary>Mouse input from the grid: 0 down, 1 move, 2 up.</summary>
        internal void OnGridMouse(int kind, MouseEventArgs e)
        {
            MouseEventHandler handler = kind == 0 ? MouseDown : kind == 1 ? MouseMove : MouseUp;
            if (handler != null) handler(this, e);
            if (kind == 2) m_dragBase = null;
            if (e.Button != MouseButtons.Left || kind == 2) return;
            GridHitInfo hit = CalcHitInfo(e.Location);
            if (!hit.InRowCell) return;
            (int, GridColumn) cell = (hit.RowHandle, hit.Column);
            Keys keys = Control.ModifierKeys;
            if (kind == 1)
            {
                if (m_dragBase == null) return;
                m_selected = new HashSet<(int, GridColumn)>(m_dragBase);
            }
            else if ((keys & Keys.Shift) != 0 && m_anchor.Item2 != null)
            {
                if ((keys & Keys.Control) == 0) m_selected.Clear();
            }
            else
            {
                if ((keys & Keys.Control) == 0) m_selected.Clear();
                if (!m_selected.Remove(cell)) m_selected.Add(cell);
                m_anchor = cell;
                m_dragBase = new HashSet<(int, GridColumn)>(m_selected);
                Changed();
                return;
            }
            SelectCells(m_anchor.Item1, m_anchor.Item2, cell.Item1, cell.Item2);
        }

        internal void RaiseKeyUp(KeyEventArgs e)
        {
            if (KeyUp != null) KeyUp(this, e);
        }

        internal void Draw(Graphics g)
        {
            GridViewInfo info = Layout(g);
            Font font = GridControl.Font;
            Rectangle b = info.Bounds;
            DrawButton(g, new Rectangle(b.X, b.Y, info.IndicatorWidth, info.ColumnPanelHeight), null, font);
            // Headers show only the caption. Clicking one neither sorts nor shows a sort glyph or
            // filter button, unlike DevExpress, which sorts on a header click by default.
            foreach (GridColumnInfoArgs col in info.ColumnsInfo) DrawButton(g, col.Bounds, col.Column.Caption, font);
            foreach (GridRowInfo row in info.RowsInfo)
            {
                RowIndicatorCustomDrawEventArgs ind = new RowIndicatorCustomDrawEventArgs(g,
                    new Rectangle(b.X, row.Bounds.Y, info.IndicatorWidth, row.Bounds.Height), row.RowHandle);
                if (CustomDrawRowIndicator != null) CustomDrawRowIndicator(this, ind);
                // The indicator shows only Info.DisplayText, which stays empty unless a handler
                // sets it. DevExpress also draws a focused-row glyph here.
                if (!ind.Handled) DrawButton(g, ind.Bounds, ind.Info.DisplayText, font);
                foreach (GridColumnInfoArgs col in info.ColumnsInfo)
                {
                    Rectangle r = new Rectangle(col.Bounds.X, row.Bounds.Y, col.Bounds.Width, row.Bounds.Height);
                    AppearanceObject app = new AppearanceObject();
                    app.BackColor = !IsCellSelected(row.RowHandle, col.Column) ? SystemColors.Window
                        : m_appearance.SelectedRow.Options.UseBackColor ? m_appearance.SelectedRow.BackColor : SystemColors.Highlight;
                    RowCellCustomDrawEventArgs cell = new RowCellCustomDrawEventArgs(g, r, row.RowHandle, col.Column, app);
                    if (CustomDrawCell != null) CustomDrawCell(this, cell);
                    if (cell.Handled) continue;
                    // Cells get only a fill and a border. Columns here name no field to read, so
                    // no value is drawn, whereas DevExpress shows each row's value in the cell.
                    using (SolidBrush brush = new SolidBrush(app.BackColor)) g.FillRectangle(brush, r);
                    g.DrawRectangle(SystemPens.ControlLight, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
        }

        private static void DrawButton(Graphics g, Rectangle r, string text, Font font)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            g.FillRectangle(SystemBrushes.Control, r);
            ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
            if (!string.IsNullOrEmpty(text))
            {
                TextRenderer.DrawText(g, text, font, r, SystemColors.ControlText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, ColumnButton, Column, ColumnFilterButton, RowIndicator, RowCell, EmptyRow }

    public class GridHitInfo
    {
        public GridHitInfo()
        {
            RowHandle = int.MinValue;
        }

        public GridHitTest HitTest { get; internal set; }
        public GridColumn Column { get; internal set; }
        public int RowHandle { get; internal set; }
        public bool InColumn { get { return HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnFilterButton; } }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
    }

    public class GridColumnInfoArgs
    {
        public GridColumnInfoArgs(GridColumn column, Rectangle bounds)
        {
            Column = column;
            Bounds = bounds;
        }

        public GridColumn Column { get; private set; }
        public Rectangle Bounds { get; private set; }
    }

    /// <summary>The header cells of the shown columns, left to right.</summary>
    public class GridColumnsInfo : List<GridColumnInfoArgs>
    {
    }

    public class GridRowInfo
    {
        public GridRowInfo(int rowHandle, Rectangle bounds)
        {
            RowHandle = rowHandle;
            Bounds = bounds;
        }

        public int RowHandle { get; private set; }
        public Rectangle Bounds { get; private set; }
    }

    /// <summary>Lays out a GridView: indicator, column headers and the rows from TopRowIndex on.</summary>
    public class GridViewInfo : Base.ViewInfo.BaseViewInfo
    {
        private readonly GridColumnsInfo m_columns = new GridColumnsInfo();
        private readonly List<GridRowInfo> m_rows = new List<GridRowInfo>();

        public GridViewInfo(GridView view)
            : base(view)
        {
        }

        public new GridView View { get { return (GridView)base.View; } }
        public Rectangle Bounds { get; private set; }
        public int IndicatorWidth { get; private set; }
        public int ColumnPanelHeight { get; private set; }
        public GridColumnsInfo ColumnsInfo { get { return m_columns; } }
        public List<GridRowInfo> RowsInfo { get { return m_rows; } }

        public virtual int CalcRowHeight(Graphics graphics, int rowHandle, int min, int level, bool useCache, GridColumnsInfo columns)
        {
            return Math.Max(min, View.RowHeight);
        }

        /// <summary>Height of the column header row.</summary>
        protected virtual int CalcMinColumnRowHeight(int headerHeight)
        {
            return Math.Max(headerHeight, View.ColumnPanelRowHeight);
        }

        public virtual void Calc(Graphics g, Rectangle bounds, Font font)
        {
            GridView view = View;
            Bounds = bounds;
            IndicatorWidth = view.IndicatorWidth >= 0 ? view.IndicatorWidth : 12;
            ColumnPanelHeight = CalcMinColumnRowHeight(font.Height + 6);
            m_columns.Clear();
            List<GridColumn> shown = view.Columns.Where(c => c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex).ToList();
            int total = shown.Sum(c => Math.Max(0, c.Width)), left = bounds.X + IndicatorWidth, done = 0;
            int spare = Math.Max(0, bounds.Right - left - total);
            foreach (GridColumn column in shown)
            {
                int x = left + done + (total > 0 ? (int)((long)spare * done / total) : 0);
                done += Math.Max(0, column.Width);
                int right = left + done + (total > 0 ? (int)((long)spare * done / total) : 0);
                m_columns.Add(new GridColumnInfoArgs(column, new Rectangle(x, bounds.Y, right - x, ColumnPanelHeight)));
            }
            m_rows.Clear();
            int y = bounds.Y + ColumnPanelHeight, width = (m_columns.Count > 0 ? m_columns[m_columns.Count - 1].Bounds.Right : left) - bounds.X;
            for (int row = view.TopRowIndex; row < view.RowCount && y < bounds.Bottom; row++)
            {
                int h = CalcRowHeight(g, row, font.Height + 4, 0, true, m_columns);
                m_rows.Add(new GridRowInfo(row, new Rectangle(bounds.X, y, width, h)));
                y += h;
            }
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo hit = new GridHitInfo();
            if (!Bounds.Contains(pt)) return hit;
            GridColumnInfoArgs col = m_columns.Find(c => pt.X >= c.Bounds.Left && pt.X < c.Bounds.Right);
            bool inIndicator = pt.X < Bounds.X + IndicatorWidth;
            hit.Column = col != null ? col.Column : null;
            if (pt.Y < Bounds.Y + ColumnPanelHeight)
            {
                // This hit test never reports ColumnFilterButton. InColumn is therefore true here
                // only over a column header, while DevExpress also reports header filter buttons.
                hit.HitTest = col != null ? GridHitTest.Column : inIndicator ? GridHitTest.ColumnButton : GridHitTest.None;
                return hit;
            }
            GridRowInfo row = m_rows.Find(r => pt.Y >= r.Bounds.Top && pt.Y < r.Bounds.Bottom);
            if (row == null)
            {
                hit.HitTest = GridHitTest.EmptyRow;
                return hit;
            }
            hit.RowHandle = row.RowHandle;
            hit.HitTest = col != null ? GridHitTest.RowCell : inIndicator ? GridHitTest.RowIndicator : GridHitTest.None;
            return hit;
        }
    }
}
