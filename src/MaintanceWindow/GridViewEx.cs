/*
 * Plugs a custom grid view into a grid control. GridControlEx adds a registrator under the name
 * GridViewEx and creates its default view by that name. The registrator returns GridViewEx, with
 * GridViewInfoEx as its layout info. The name string appears in three places, and all three must
 * match for the lookup to succeed.
 */
#region Using Directives
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.Drawing;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
#endregion

namespace Quest.JobManagement.UI.MaintanceWindow
{
    class GridViewEx : GridView
    {
        public GridViewEx()
        {
            RowHeight = 20;
            ColumnPanelRowHeight = 20;
        }

        protected override string ViewName
        {
            get
            {
                return "GridViewEx";
            }
        }
    }

    class GridControlEx : DevExpress.XtraGrid.GridControl
    {
        protected override void RegisterAvailableViewsCore(InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);
            collection.Add(new GridViewInfoRegistratorEx());
        }

        protected override BaseView CreateDefaultView()
        {
            return CreateView("GridViewEx");
        }
    }

    class GridViewInfoRegistratorEx : GridInfoRegistrator
    {
        public override string ViewName
        {
            get { return "GridViewEx";}
        }

        public override BaseViewInfo CreateViewInfo(BaseView view)
        {
            return new GridViewInfoEx(view as GridView);
        }

        public override BaseView CreateView(DevExpress.XtraGrid.GridControl grid)
        {
            return new GridViewEx();
        }
    }

    class GridViewInfoEx : GridViewInfo
    {
        public GridViewInfoEx(GridView gridView)
            : base(gridView)
        {
        }

            /// <summary>
            /// Ignores every argument and returns 17 for any row, apart from the 20 set in the
            /// GridViewEx constructor.
            /// </summary>
            public override int CalcRowHeight(Graphics graphics, int rowHandle, int min, int level, bool useCache, GridColumnsInfo columns)
            {
                return 17;
            }

            /// <summary>
            /// Gives 17 as the minimum column row height, whatever the header height is.
            /// </summary>
            protected override int CalcMinColumnRowHeight(int headerHeight)
            {
                return 17;
            }
    }
}
