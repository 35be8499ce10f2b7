using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraScheduler;
using System.Collections;
using System.Drawing.Drawing2D;
using DevExpress.XtraScheduler.Drawing;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraScheduler.Native;
using System.Text;
using DevExpress.XtraScheduler.Drawing.Native;
using DevExpress.XtraBars;
using Quest.JobManagement.Factory;
using Quest.JobManagement.UI.MaintanceWindow;
using Quest.JobManagement.UI.Console.JMMenu;

namespace Quest.JobManagement.UI.Console
{
    public class SchedulerDetails : BaseCtrlDevExp, IBackgroundThread
    {
        public delegate void AppEventHandler(object sender, AppEventArgs args);
        public delegate void JobActionEventHandler(IJob job, IServer server);

        /// <summary>
        /// One day. It is the time scale used outside the Day view and the upper limit that
        /// setStartTimeCorrectly keeps the visible window inside.
        /// </summary>
        protected readonly TimeSpan m_tsDay = new TimeSpan(1, 0, 0, 0);
        
        /// <summary>
        /// One hour. ZoomFullDay sets the Day view scale to it, and ZoomOutEnabled and
        /// ZoomToFullDayEnabled both turn false once the scale equals it.
        /// </summary>
        protected readonly TimeSpan m_tsHour = new TimeSpan(0, 1, 0, 0);

        /// <summary>
        /// One minute. MyInitializeComponent appends it as the last Day view time slot, and
        /// ZoomInEnabled turns false once the scale equals it.
        /// </summary>
        protected readonly TimeSpan m_tsMinute = new TimeSpan(0, 0, 1, 0);

        /// <summary>
        /// Zero length. refreshSchedulerControl gives the selected interval this duration, which
        /// empties the selection before the control is repainted.
        /// </summary>
        protected readonly TimeSpan m_tsZero = new TimeSpan(0, 0, 0, 0);

        /// <summary>
        /// Subject text shown on the service appointments that createAppToServiceApp builds for
        /// items that fall between zoom slots.
        /// </summary>
        protected readonly string m_sClickToZoom = Resources.Resource.strDouble;
        /// <summary>
        /// Holds the mode object from the last ModeShow call; it stays null until ModeShow is first
        /// called.
        /// </summary>
        private ShowModeBase m_ShowModeBase;

        #region Designer fields
        private System.ComponentModel.IContainer components;
        protected DevExpress.XtraScheduler.SchedulerControl schedulerControl1;
        protected DevExpress.XtraScheduler.SchedulerStorage schedulerStorage1;
        protected DevExpress.XtraBars.BarManager barManager1;
        public DevExpress.XtraBars.Bar bar1;
        protected DevExpress.XtraBars.BarStaticItem bsiStatus;
        protected Quest.JobManagement.UI.Controls.QuestToolTipController toolTipController1;
        protected DevExpress.Utils.ImageCollection imageCollection1;
        protected Zoomer zoomer1;
        protected Navigator navigator1;
        protected System.Windows.Forms.ImageList imageList1;
        protected DevExpress.XtraBars.BarDockControl barDockControlTop;
        protected DevExpress.XtraBars.BarDockControl barDockControlBottom;
        protected DevExpress.XtraBars.BarDockControl barDockControlLeft;
        protected DevExpress.XtraBars.BarDockControl barDockControlRight;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStrip1_OLD;
        protected DevExpress.XtraBars.BarButtonItem createNewJobToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem goToTodayToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem zoomInToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem zoomOutToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem zoomToFullDayToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem pageUpToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem pageDownToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem editJobToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem deleteJobToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem editScheduleToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem deleteScheduleToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem startJobToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem stopJobToolStripMenuItem;
        protected DevExpress.XtraBars.BarButtonItem toolStripSeparator2;
        protected DevExpress.XtraBars.BarButtonItem toolStripSeparator3;
        protected DevExpress.XtraBars.BarButtonItem toolStripSeparator4;
        protected DevExpress.XtraBars.BarButtonItem toolStripSeparator1;
        protected DevExpress.XtraBars.PopupMenu contextMenuStrip1;
        protected DevExpress.XtraBars.PopupMenu popupMenuDevX123;
        #endregion Designer fields

        /// <summary>
        /// Set when the user answers No to the maximum-count question. While it is true,
        /// addAppointmentToStorage does not ask again. DeleteStorageForServer resets it.
        /// </summary>
        private bool m_maxAppointmentsCountException;
        /// <summary>
        /// Refilled with one item per loaded server each time its BeforePopup handler runs.
        /// </summary>
        protected DevExpress.XtraScheduler.SchedulerPopupMenu m_spmNewJobMenu;
        /// <summary>
        /// Service appointments currently in storage, each holding the jobs and histories whose
        /// items round to the same slot start. Matching entries are removed by
        /// deleteServiceAppointmentsForJob and deleteServiceAppointmentsForJobHistory, and the
        /// whole list is cleared by ClearAppointmentsForServer.
        /// </summary>
        protected ServiceAppCol m_ServiceApps;
        /// <summary>
        /// Bold and regular copies of the status item font. SetStatusFont creates both on its first
        /// call and then reuses them.
        /// </summary>
        protected Font fActive;
        protected Font fInactive;

        /// <summary>
        /// Builds the mode object for the requested view and applies it at once. An unknown
        /// ShowMode value throws ArgumentOutOfRangeException from CreateShowMode before the current
        /// mode or view changes.
        /// </summary>
        public void ModeShow(ShowMode mode)
        {
            m_ShowModeBase = CreateShowMode(mode);
            m_ShowModeBase.Show();
        }

        #region Mode

        /// <summary>
        /// Base of the four view modes. Each subclass sets the scheduler's active view type and
        /// decides whether the navigator and zoomer are shown; the base Show changes nothing.
        /// </summary>
        public class ShowModeBase
        {
            protected SchedulerDetails m_sch;
            public ShowModeBase(SchedulerDetails sch)
            {
                m_sch = sch;
            }
            public virtual void Show()
            { }

            /// <summary>
            /// Shows or hides the navigator and the zoomer together.
            /// m_serversStorage_CollectionChanged later recomputes the zoomer's visibility from the
            /// navigator's Enabled and Visible flags.
            /// </summary>
            public void ShowNavigator(bool IsShow)
            {
                m_sch.navigator1.Visible = IsShow;
                m_sch.zoomer1.Visible = IsShow;
            }
        }


        /// <summary>
        /// The only mode that shows the navigator and zoomer, whose buttons scroll and zoom the Day
        /// view's time scale.
        /// </summary>
        public class Day : ShowModeBase
        {
            
            public Day(SchedulerDetails ctrl)
                : base(ctrl)
            {
            }

            /// <summary>
            /// Switching the view type changes the visible interval, which raises
            /// VisibleIntervalChanged and so VisibleAreaChanged through raiseCalendarEvent.
            /// </summary>
            public override void Show()
            {
                m_sch.schedulerControl1.ActiveViewType = SchedulerViewType.Day;
                ShowNavigator(true);
            }

        }

        public class WorkWeek : ShowModeBase
        {
            public WorkWeek(SchedulerDetails ctrl)
                : base(ctrl )

            {
            }

            public override void Show()
            {
                m_sch.schedulerControl1.ActiveViewType = SchedulerViewType.WorkWeek;
                ShowNavigator(false);
            }
        }

        public class Week : ShowModeBase
        {
            public Week(SchedulerDetails ctrl)
                : base(ctrl )
            { }

            public override void Show()
            {
                m_sch.schedulerControl1.ActiveViewType = SchedulerViewType.Week;
                ShowNavigator(false);
            }

        }

        public class Month : ShowModeBase
        {
            public Month(SchedulerDetails ctrl)
                : base(ctrl )
            { }

            public override void Show()
            {
                m_sch.schedulerControl1.ActiveViewType = SchedulerViewType.Month;
                ShowNavigator(false);
            }
        }

        #endregion Mode

        /// <summary>
        /// Maps each ShowMode value to a new mode object bound to this control. Any other value
        /// throws instead of falling back to a default view.
        /// </summary>
        private ShowModeBase CreateShowMode(ShowMode mode)
        {
            switch (mode)
            {
                case ShowMode.Day:
                    {
                        return new Day(this);
                    }



                case ShowMode.WorkWeek:
                    {
                        return new WorkWeek(this);
                    }

                case ShowMode.Week:
                    {
                        return new Week(this);
                    }

                case ShowMode.Month:
                    {
                        return new Month(this);
                    }
                default:
                    throw new ArgumentOutOfRangeException("mode");
                    
            }
        }

        #region Set options controle

        /// <summary>
        /// Width in pixels of the group separator between server columns. MyInitializeComponent
        /// sets it to 12, and the separator paint handler overwrites it with the painted width.
        /// CustomDrawResourceHeader subtracts it from each header's left edge to find the separator
        /// span of that server.
        /// </summary>
        protected int m_resourceSeparatorWidth;

        /// <summary>
        /// Created in MyInitializeComponent.
        /// </summary>
        protected ToolTip m_serverTimeToolTip;
        #endregion Set options controle


        #region Private Fields

        /// <summary>
        /// Gate read by schedulerStorage1_AppointmentDeleting. Each removal made by this control
        /// sets it true just before the storage call and false right after. Any deletion started
        /// while it is false, such as one from the scheduler's own UI, is cancelled.
        /// </summary>
        protected bool m_allowDeleteAppointments;

        #endregion Private Fields

        #region Public Properties
        /// <summary>
        /// Builds a new server collection on each read, in m_serversStorage order. Adding to or
        /// removing from the returned collection does not change which servers the control shows.
        /// </summary>
        public IServerCol LoadedServers
        {
            get
            {
                IServerCol serverCol = JMFactory.Factory.ServerColCreate();
                foreach (ServerStorage serverStorage in m_serversStorage)
                {
                    serverCol.Add(serverStorage.Server);
                }

                return serverCol;
            } 

        }

        #endregion Public Properties

        #region Ctors

        /// <summary>
        /// The order matters. InitializeComponent creates the controls, MyInitializeComponent
        /// adjusts them, and the server storage is then built over schedulerStorage1. Only after
        /// that are the option values copied, and UseOneControl wires the create-job menu item and
        /// resource grouping.
        /// </summary>
        public SchedulerDetails()
        {
            InitializeComponent();

            MyInitializeComponent();


            // The server storage wraps schedulerStorage1, so each loaded server is paired with a
            // resource in the same storage that holds the appointments.
            m_serversStorage = new ServerStorageCollection(schedulerStorage1);
            m_serversStorage.CollectionChanged += new EventHandler(m_serversStorage_CollectionChanged);
            Options.OptionsChanged += new EventHandler(Options_OptionsChanged);
            // Copies the current option values before anything is loaded, because the add methods
            // read these fields, not Options directly.
            initOptins();

            // Assigning through the property, not the field, also subscribes createJob_Click and
            // sets resource grouping.
            UseOneControl = true;
        }
        #endregion Ctors

        /// <summary>
        /// Unsubscribes from the static Options.OptionsChanged event. Without this, the static
        /// event would keep the disposed control reachable and would still call its handler.
        /// Removing with a new delegate works because delegates compare equal by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Options.OptionsChanged -= new EventHandler(Options_OptionsChanged);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. It wires the scheduler, storage, tooltip, navigator and zoomer
        /// events to this class's handlers, registers the bar items with barManager1 under IDs 0 to
        /// 17, and loads texts and images from the resource file. MyInitializeComponent runs
        /// afterwards and overrides some of these settings, such as Start, the time slots and the
        /// label colours.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraScheduler.TimeRuler timeRuler1 = new DevExpress.XtraScheduler.TimeRuler();
            DevExpress.XtraScheduler.TimeRuler timeRuler2 = new DevExpress.XtraScheduler.TimeRuler();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulerDetails));
            this.schedulerControl1 = new DevExpress.XtraScheduler.SchedulerControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.bsiStatus = new DevExpress.XtraBars.BarStaticItem();
            this.createNewJobToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.editScheduleToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.deleteScheduleToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.editJobToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.deleteJobToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripSeparator1 = new DevExpress.XtraBars.BarButtonItem();
            this.startJobToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.stopJobToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripSeparator2 = new DevExpress.XtraBars.BarButtonItem();
            this.goToTodayToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripSeparator3 = new DevExpress.XtraBars.BarButtonItem();
            this.zoomInToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.zoomOutToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.zoomToFullDayToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.toolStripSeparator4 = new DevExpress.XtraBars.BarButtonItem();
            this.pageUpToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.pageDownToolStripMenuItem = new DevExpress.XtraBars.BarButtonItem();
            this.schedulerStorage1 = new DevExpress.XtraScheduler.SchedulerStorage(this.components);
            this.toolTipController1 = new Quest.JobManagement.UI.Controls.QuestToolTipController(this.components);
            this.zoomer1 = new Zoomer();
            this.navigator1 = new Navigator();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.popupMenuDevX123 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.schedulerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.schedulerStorage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDevX123)).BeginInit();
            this.SuspendLayout();
            // 
            // schedulerControl1
            // 
            this.schedulerControl1.AppointmentImages = this.imageCollection1;
            resources.ApplyResources(this.schedulerControl1, "schedulerControl1");
            this.schedulerControl1.GroupType = DevExpress.XtraScheduler.SchedulerGroupType.Resource;
            this.schedulerControl1.MenuManager = this.barManager1;
            this.schedulerControl1.Name = "schedulerControl1";
            this.schedulerControl1.OptionsCustomization.AllowAppointmentDrag = DevExpress.XtraScheduler.UsedAppointmentType.Custom;
            this.schedulerControl1.OptionsCustomization.AllowAppointmentMultiSelect = false;
            this.schedulerControl1.OptionsCustomization.AllowAppointmentResize = DevExpress.XtraScheduler.UsedAppointmentType.Custom;
            this.schedulerControl1.OptionsCustomization.AllowInplaceEditor = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.schedulerControl1.OptionsView.ToolTipVisibility = DevExpress.XtraScheduler.ToolTipVisibility.Always;
            this.schedulerControl1.Start = new System.DateTime(2007, 9, 20, 0, 0, 0, 0);
            this.schedulerControl1.Storage = this.schedulerStorage1;
            this.schedulerControl1.ToolTipController = this.toolTipController1;
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.BackColor = System.Drawing.Color.FromArgb(215, 211, 203);
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.BackColor2 = System.Drawing.Color.FromArgb(251, 250, 249);
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.BorderColor = System.Drawing.Color.Black;
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.ForeColor = System.Drawing.Color.Black;
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.Options.UseBackColor = true;
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.Options.UseBorderColor = true;
            this.schedulerControl1.Views.DayView.Appearance.AllDayArea.Options.UseForeColor = true;
            this.schedulerControl1.Views.DayView.Appearance.TimeRulerNowArea.BackColor = System.Drawing.Color.FromArgb(204, 255, 154);
            this.schedulerControl1.Views.DayView.Appearance.TimeRulerNowArea.BorderColor = System.Drawing.Color.FromArgb(92, 154, 31);
            this.schedulerControl1.Views.DayView.Appearance.TimeRulerNowArea.Options.UseBackColor = true;
            this.schedulerControl1.Views.DayView.Appearance.TimeRulerNowArea.Options.UseBorderColor = true;
            this.schedulerControl1.Views.DayView.Appearance.TimeRulerNowLine.BackColor = System.Drawing.Color.Blue;
            this.schedulerControl1.Views.DayView.Appearance.TimeRulerNowLine.Options.UseBackColor = true;
            this.schedulerControl1.Views.DayView.GroupSeparatorWidth = 10;
            this.schedulerControl1.Views.DayView.NavigationButtonVisibility = DevExpress.XtraScheduler.NavigationButtonVisibility.Never;
            timeRuler1.ShowMinutes = true;
            this.schedulerControl1.Views.DayView.TimeRulers.Add(timeRuler1);
            this.schedulerControl1.Views.DayView.TimeScale = System.TimeSpan.Parse("01:00:00");
            this.schedulerControl1.Views.MonthView.AppointmentDisplayOptions.EndTimeVisibility = DevExpress.XtraScheduler.AppointmentTimeVisibility.Never;
            this.schedulerControl1.Views.MonthView.AppointmentDisplayOptions.StartTimeVisibility = DevExpress.XtraScheduler.AppointmentTimeVisibility.Never;
            this.schedulerControl1.Views.WeekView.AppointmentDisplayOptions.EndTimeVisibility = DevExpress.XtraScheduler.AppointmentTimeVisibility.Never;
            this.schedulerControl1.Views.WeekView.AppointmentDisplayOptions.StartTimeVisibility = DevExpress.XtraScheduler.AppointmentTimeVisibility.Never;
            this.schedulerControl1.Views.WorkWeekView.TimeRulers.Add(timeRuler2);
            this.schedulerControl1.InitAppointmentImages += new DevExpress.XtraScheduler.AppointmentImagesEventHandler(this.schedulerControl1_InitAppointmentImages);
            this.schedulerControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.schedulerControl1_MouseUp);
            this.schedulerControl1.CustomDrawDayViewTimeRuler += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.schedulerControl1_CustomDrawDayViewTimeRuler);
            this.schedulerControl1.CustomDrawGroupSeparator += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.schedulerControl1_CustomDrawGroupSeparator);
            this.schedulerControl1.CustomDrawDayHeader += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.schedulerControl1_CustomDrawDayHeader);
            this.schedulerControl1.PreparePopupMenu += new DevExpress.XtraScheduler.PreparePopupMenuEventHandler(this.schedulerControl1_PreparePopupMenu);
            this.schedulerControl1.CustomDrawTimeCell += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.schedulerControl1_CustomDrawTimeCell);
            this.schedulerControl1.EditAppointmentFormShowing += new DevExpress.XtraScheduler.AppointmentFormEventHandler(this.schedulerControl1_EditAppointmentFormShowing);
            this.schedulerControl1.AllowAppointmentDrag += new DevExpress.XtraScheduler.AppointmentOperationEventHandler(this.schedulerControl1_AllowAppointmentDrag);
            this.schedulerControl1.VisibleIntervalChanged += new System.EventHandler(this.schedulerControl1_VisibleIntervalChanged);
            this.schedulerControl1.AppointmentViewInfoCustomizing += new DevExpress.XtraScheduler.AppointmentViewInfoCustomizingEventHandler(this.schedulerControl1_AppointmentViewInfoCustomizing);
            this.schedulerControl1.DragDrop += new System.Windows.Forms.DragEventHandler(this.schedulerControl1_DragDrop);
            this.schedulerControl1.CustomDrawResourceHeader += new DevExpress.XtraScheduler.CustomDrawObjectEventHandler(this.schedulerControl1_CustomDrawResourceHeader);
            this.schedulerControl1.AllowAppointmentResize += new DevExpress.XtraScheduler.AppointmentOperationEventHandler(this.schedulerControl1_AllowAppointmentResize);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bsiStatus,
            this.createNewJobToolStripMenuItem,
            this.editScheduleToolStripMenuItem,
            this.deleteScheduleToolStripMenuItem,
            this.editJobToolStripMenuItem,
            this.deleteJobToolStripMenuItem,
            this.toolStripSeparator1,
            this.startJobToolStripMenuItem,
            this.stopJobToolStripMenuItem,
            this.toolStripSeparator2,
            this.goToTodayToolStripMenuItem,
            this.toolStripSeparator3,
            this.zoomInToolStripMenuItem,
            this.zoomOutToolStripMenuItem,
            this.zoomToFullDayToolStripMenuItem,
            this.toolStripSeparator4,
            this.pageUpToolStripMenuItem,
            this.pageDownToolStripMenuItem});
            this.barManager1.MaxItemId = 18;
            this.barManager1.StatusBar = this.bar1;
            // 
            // bar1
            // 
            this.bar1.BarName = "Status";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar1.FloatSize = new System.Drawing.Size(46, 22);
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar1, "bar1");
            this.bar1.Visible = false;
            // 
            // bsiStatus
            // 
            this.bsiStatus.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.bsiStatus.Id = 0;
            this.bsiStatus.Name = "bsiStatus";
            this.bsiStatus.TextAlignment = System.Drawing.StringAlignment.Near;
            this.bsiStatus.UseOwnFont = true;
            this.bsiStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            resources.ApplyResources(this.bsiStatus, "bsiStatus");
            // 
            // createNewJobToolStripMenuItem
            // 
            this.createNewJobToolStripMenuItem.Id = 1;
            this.createNewJobToolStripMenuItem.Name = "createNewJobToolStripMenuItem";
            resources.ApplyResources(this.createNewJobToolStripMenuItem, "createNewJobToolStripMenuItem");
            // 
            // editScheduleToolStripMenuItem
            // 
            this.editScheduleToolStripMenuItem.Id = 2;
            this.editScheduleToolStripMenuItem.Name = "editScheduleToolStripMenuItem";
            resources.ApplyResources(this.editScheduleToolStripMenuItem, "editScheduleToolStripMenuItem");
            this.editScheduleToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editScheduleToolStripMenuItem_Click);
            // 
            // deleteScheduleToolStripMenuItem
            // 
            this.deleteScheduleToolStripMenuItem.Id = 3;
            this.deleteScheduleToolStripMenuItem.Name = "deleteScheduleToolStripMenuItem";
            resources.ApplyResources(this.deleteScheduleToolStripMenuItem, "deleteScheduleToolStripMenuItem");
            this.deleteScheduleToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.deleteScheduleToolStripMenuItem_Click);
            // 
            // editJobToolStripMenuItem
            // 
            this.editJobToolStripMenuItem.Id = 4;
            this.editJobToolStripMenuItem.Name = "editJobToolStripMenuItem";
            resources.ApplyResources(this.editJobToolStripMenuItem, "editJobToolStripMenuItem");
            this.editJobToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.editJobToolStripMenuItem_Click);
            // 
            // deleteJobToolStripMenuItem
            // 
            this.deleteJobToolStripMenuItem.Id = 5;
            this.deleteJobToolStripMenuItem.Name = "deleteJobToolStripMenuItem";
            resources.ApplyResources(this.deleteJobToolStripMenuItem, "deleteJobToolStripMenuItem");
            this.deleteJobToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.smiDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Id = 6;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // startJobToolStripMenuItem
            // 
            this.startJobToolStripMenuItem.Id = 7;
            this.startJobToolStripMenuItem.Name = "startJobToolStripMenuItem";
            resources.ApplyResources(this.startJobToolStripMenuItem, "startJobToolStripMenuItem");
            this.startJobToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.startJobToolStripMenuItem_Click);
            // 
            // stopJobToolStripMenuItem
            // 
            this.stopJobToolStripMenuItem.Id = 8;
            this.stopJobToolStripMenuItem.Name = "stopJobToolStripMenuItem";
            resources.ApplyResources(this.stopJobToolStripMenuItem, "stopJobToolStripMenuItem");
            this.stopJobToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.stopJobToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Id = 9;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // goToTodayToolStripMenuItem
            // 
            this.goToTodayToolStripMenuItem.Id = 10;
            this.goToTodayToolStripMenuItem.Name = "goToTodayToolStripMenuItem";
            resources.ApplyResources(this.goToTodayToolStripMenuItem, "goToTodayToolStripMenuItem");
            this.goToTodayToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.goToTodayToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Id = 11;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // zoomInToolStripMenuItem
            // 
            this.zoomInToolStripMenuItem.Id = 12;
            this.zoomInToolStripMenuItem.Name = "zoomInToolStripMenuItem";
            resources.ApplyResources(this.zoomInToolStripMenuItem, "zoomInToolStripMenuItem");
            this.zoomInToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.smiZoomIn_Click);
            // 
            // zoomOutToolStripMenuItem
            // 
            this.zoomOutToolStripMenuItem.Id = 13;
            this.zoomOutToolStripMenuItem.Name = "zoomOutToolStripMenuItem";
            resources.ApplyResources(this.zoomOutToolStripMenuItem, "zoomOutToolStripMenuItem");
            this.zoomOutToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.smiZoomOut_Click);
            // 
            // zoomToFullDayToolStripMenuItem
            // 
            this.zoomToFullDayToolStripMenuItem.Id = 14;
            this.zoomToFullDayToolStripMenuItem.Name = "zoomToFullDayToolStripMenuItem";
            resources.ApplyResources(this.zoomToFullDayToolStripMenuItem, "zoomToFullDayToolStripMenuItem");
            this.zoomToFullDayToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.smiZoomFull_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Id = 15;
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // pageUpToolStripMenuItem
            // 
            this.pageUpToolStripMenuItem.Id = 16;
            this.pageUpToolStripMenuItem.Name = "pageUpToolStripMenuItem";
            resources.ApplyResources(this.pageUpToolStripMenuItem, "pageUpToolStripMenuItem");
            this.pageUpToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.smiMoveUp_Click);
            // 
            // pageDownToolStripMenuItem
            // 
            this.pageDownToolStripMenuItem.Id = 17;
            this.pageDownToolStripMenuItem.Name = "pageDownToolStripMenuItem";
            resources.ApplyResources(this.pageDownToolStripMenuItem, "pageDownToolStripMenuItem");
            this.pageDownToolStripMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.smiMoveDown_Click);
            // 
            // schedulerStorage1
            // 
            this.schedulerStorage1.AppointmentsChanged += new DevExpress.XtraScheduler.PersistentObjectsEventHandler(this.schedulerStorage1_AppointmentsChanged);
            this.schedulerStorage1.AppointmentsDeleted += new DevExpress.XtraScheduler.PersistentObjectsEventHandler(this.schedulerStorage1_AppointmentsDeleted);
            this.schedulerStorage1.AppointmentDeleting += new DevExpress.XtraScheduler.PersistentObjectCancelEventHandler(this.schedulerStorage1_AppointmentDeleting);
            // 
            // toolTipController1
            // 
            this.toolTipController1.BeforeShow += new DevExpress.Utils.ToolTipControllerBeforeShowEventHandler(this.toolTipController1_BeforeShow);
            // 
            // zoomer1
            // 
            resources.ApplyResources(this.zoomer1, "zoomer1");
            this.zoomer1.Name = "zoomer1";
            this.zoomer1.Click += new Zoomer.ClickHandler(this.zoomer1_Click);
            // 
            // navigator1
            // 
            resources.ApplyResources(this.navigator1, "navigator1");
            this.navigator1.Name = "navigator1";
            this.navigator1.Click += new Navigator.ClickHandler(this.navigator1_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "marker2 copy.gif");
            // 
            // popupMenuDevX123
            // 
            this.popupMenuDevX123.Manager = this.barManager1;
            this.popupMenuDevX123.Name = "popupMenuDevX123";
            // 
            // SchedulerDetails
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.zoomer1);
            this.Controls.Add(this.navigator1);
            this.Controls.Add(this.schedulerControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "SchedulerDetails";
            ((System.ComponentModel.ISupportInitialize)(this.schedulerControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.schedulerStorage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuDevX123)).EndInit();
            this.ResumeLayout(false);
        }

        #region Public Protected

        /// <summary>
        /// Second stage of setup, run right after InitializeComponent. Both timers are one-shot in
        /// practice, because their Tick handlers stop them first. ZoomIn and ZoomOut step through
        /// the Day view time slots by index, so the slot list built here fixes the zoom sequence.
        /// Appending the one-minute slot last makes it the final ZoomIn step. Labels 1, 2 and 3 are
        /// the ones this class gives to successful runs, failed runs and service appointments.
        /// </summary>
        protected void MyInitializeComponent()
        {
            m_serverTimeToolTip = new ToolTip();


            m_setCaptionForServerTimer.Interval = 50;
            m_setCaptionForServerTimer.Tick += new EventHandler(m_setCaptionForServerTimer_Tick);

            m_resourceSeparatorWidth = 12;

            m_draggingTimer.Interval = 50;
            m_draggingTimer.Tick += new EventHandler(m_draggingTimer_Tick);

            m_ServiceApps = new ServiceAppCol();
            contextMenuStrip1 = popupMenuDevX123;


            schedulerControl1.Start = DateTime.Now;

            schedulerControl1.DayView.TimeSlots.RemoveAt(4);
            schedulerControl1.WorkWeekView.TimeSlots.RemoveAt(4);
            schedulerControl1.DayView.TimeSlots.Add(m_tsMinute, Resources.Resource.strOneMin);

            // add labels
            schedulerStorage1.Appointments.Labels[1].Color = Color.White;
            schedulerStorage1.Appointments.Labels[2].Color = Color.White;
            schedulerStorage1.Appointments.Labels[3].Color = Color.White;

            popupMenuDevX123.AddItem(createNewJobToolStripMenuItem);
            popupMenuDevX123.AddItem(editScheduleToolStripMenuItem);
            popupMenuDevX123.AddItem(deleteScheduleToolStripMenuItem);
            popupMenuDevX123.AddItem(editJobToolStripMenuItem);
            popupMenuDevX123.AddItem(deleteJobToolStripMenuItem);
            popupMenuDevX123.AddItem(startJobToolStripMenuItem).BeginGroup= true;
            popupMenuDevX123.AddItem(stopJobToolStripMenuItem);
            popupMenuDevX123.AddItem(goToTodayToolStripMenuItem).BeginGroup = true;
            popupMenuDevX123.AddItem(zoomInToolStripMenuItem).BeginGroup = true;
            popupMenuDevX123.AddItem(zoomOutToolStripMenuItem);
            popupMenuDevX123.AddItem(zoomToFullDayToolStripMenuItem);            
            popupMenuDevX123.AddItem(pageUpToolStripMenuItem).BeginGroup = true;
            popupMenuDevX123.AddItem(pageDownToolStripMenuItem);
        }

        
        /// <summary>
        /// When false, addAppointmentToStorage never asks the maximum-count question, so loading is
        /// not stopped by it.
        /// </summary>
        public bool IsShowWarning { get { return m_IsShowWarning; } set { m_IsShowWarning = value; } }
        private bool m_IsShowWarning = true;
         

        /// <summary>
        /// One-shot handler started from the time ruler paint. It stops the timer, then recomputes
        /// every server's resource caption (name plus optional clock offset). The caption change
        /// therefore happens after the paint event rather than inside it.
        /// </summary>
        private void m_setCaptionForServerTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each Start from the paint handler produce at most one caption
            // pass.
            m_setCaptionForServerTimer.Stop();

            foreach (ServerStorage serverStorage in m_serversStorage)
            {
                serverStorage.Resource.Caption = getResourceCaption(serverStorage.Server);
            }
        }

        /// <summary>
        /// Copies the four option values that the add and fix methods read. Options_OptionsChanged
        /// repeats the same copy.
        /// </summary>
        private void initOptins()
        {
            m_addAppointmentWithZoom = Options.Instance.UseDoubleClick;
            m_addSeries = Options.Instance.IsUniteAppointments;
            m_putAllDayAppointmentsToTheTopOfControl = Options.Instance.IsShowAllDayApp;
            m_showServerTime = Options.Instance.ShowSQLTime;
        }

        /// <summary>
        /// After copying the new option values, it raises RefreshPressed so the host reloads.
        /// Appointments already in storage keep the layout of the old options until that reload.
        /// </summary>
        void Options_OptionsChanged(object sender, EventArgs e)
        {
            m_addAppointmentWithZoom = Options.Instance.UseDoubleClick;
            m_addSeries = Options.Instance.IsUniteAppointments;

            m_putAllDayAppointmentsToTheTopOfControl = Options.Instance.IsShowAllDayApp;
            m_showServerTime = Options.Instance.ShowSQLTime;
            onRefreshPressed();
        }

        /// <summary>
        /// Removes the appointments of disabled jobs only. One progress step is reported for the
        /// whole server, not one per job. A null server does nothing.
        /// </summary>
        public void DeleteAppoinmentsForDisabledJobs(IServer isServer)
        {
            if (isServer != null)
            {
                raiseProgress(string.Format(Resources.Resource.strDelApp, isServer.Name), 1);
                foreach (IJob job in isServer.Jobs)
                {
                    if (!job.Enabled)
                    {
                        DeleteAppointmentsForJob(job);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every appointment tied to the server. clearAppointments removes them from storage,
        /// selected by resource in one-control mode or all of them otherwise. The loops below then
        /// clear the references kept on schedules and runs, so later loads start from empty lists.
        /// The service appointment list is cleared as a whole, not per server. A null server does
        /// nothing.
        /// </summary>
        public void ClearAppointmentsForServer(IServer isServer)
        {
            if (isServer != null)
            {

                // delete all job appointments
                clearAppointments(isServer);

                // delete job appointments
                foreach (IJob job in isServer.Jobs)
                {
                    // One progress step per job of the server.
                    raiseProgress(string.Format(Resources.Resource.strClearApp, job.Name), 1);
                    foreach (ISchedule schedule in job.Schedules)
                    {
                        Logger.Instance.Write("Clearing appointments for schedule " + schedule.Name + " of job " + job.Name + " on server " + job.Server.Name);
                        if (schedule.Appointments != null)
                        {
                            // Only the schedule's own list is emptied here; the storage entries
                            // were already removed by clearAppointments above.
                            schedule.Appointments.Clear();
                        }
                    }
                }

                // delete job excute appointments
                if (isServer.Histories != null)
                {
                  
                    // Runs keep a reference to their appointment. Setting it to null lets the next
                    // load assign a new one.
                    foreach (IJobHistory ijhHistory in isServer.Histories)
                    {
                        raiseProgress(string.Format(Resources.Resource.strClearApp2, ijhHistory.JobName), 1);
                        foreach (IJobExecute jobExecute in ijhHistory.Executes)
                        {
                            Logger.Instance.Write("Clearing appointment for execute  of job " + ijhHistory.JobName + " on server " + ijhHistory.Server.Name);
                            jobExecute.Appointment = null;
                        }                       
                    }
                }

                // delete service appointments
                m_ServiceApps.Clear();

            }
        }

        /// <summary>
        /// Removes the appointments linked to each job and each history of the server, one by one,
        /// together with their service appointments. Unlike ClearAppointmentsForServer, it leaves
        /// the fake day markers in storage, because they are not linked to any job or run. The
        /// server's storage entry stays; DeleteStorageForServer removes it.
        /// </summary>
        public void DeleteAppointmentsForServer(IServer isServer)
        {
            if (isServer != null)
            {
                // delete job appointments
                foreach (IJob job in isServer.Jobs)
                {
                    raiseProgress(string.Format(Resources.Resource.strDelApp2, job.Name), 1);
                    DeleteAppointmentsForJob(job);
                }

                //delete job executes appointments
                if (isServer.Histories != null)
                {
                    foreach (IJobHistory ijhHistory in isServer.Histories)
                    {
                        DeleteAppointmentsForJobHistory(ijhHistory);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes each appointment of the schedule from storage with the gate open. The schedule's
        /// own list is left as it is. A null schedule does nothing.
        /// </summary>
        public void DeleteAppointmentsForSchedule(ISchedule schedule)
        {
            if (schedule == null) return;

            // Without this, schedulerStorage1_AppointmentDeleting would cancel each Delete call.
            m_allowDeleteAppointments = true;
            foreach (Appointment appointment in schedule.Appointments)
            {
                appointment.Delete();
            }
            m_allowDeleteAppointments = false;
        }

        /// <summary>
        /// Removes the job's appointments from storage and from each schedule's list, then takes
        /// the job out of every service appointment that held it. A null job does nothing, and a
        /// schedule with a null list is skipped.
        /// </summary>
        public void DeleteAppointmentsForJob(IJob job)
        {
            if (job == null) return;
            foreach (ISchedule schedule in job.Schedules)
            {
                Logger.Instance.Write("Deleting appointments for schedule " + schedule.Name + " of job " + job.Name + " on server " + job.Server.Name);
                if (schedule.Appointments != null)
                {
                    // Walks backwards because each pass removes the current item from
                    // schedule.Appointments; going backwards keeps the lower indexes valid.
                    for (int i = schedule.Appointments.Count - 1; i >= 0; i--)
                    {
                        Appointment appointment = (Appointment)schedule.Appointments[i];
                        // The gate is opened only around the storage removal. Removing from the
                        // schedule's list does not go through the storage deleting event.
                        m_allowDeleteAppointments = true;
                        schedulerStorage1.Appointments.Remove(appointment);
                        m_allowDeleteAppointments = false;
                        schedule.Appointments.Remove(appointment);
                    }
                }
            }
            // Runs after every schedule of the job has been processed.
            checkResources();
            deleteServiceAppointmentsForJob(job);
        }

        /// <summary>
        /// Removes each run's appointment from storage and clears the run's reference to it. Runs
        /// without an appointment are skipped. The history is then taken out of every service
        /// appointment, and a service appointment left with no jobs or histories is deleted. A null
        /// history does nothing.
        /// </summary>
        public void DeleteAppointmentsForJobHistory(IJobHistory ijhHistory)
        {
            if (ijhHistory != null)
            {
                raiseProgress(string.Format(Resources.Resource.strDelApp3, ijhHistory.JobName), 1);
                foreach (IJobExecute jobExecute in ijhHistory.Executes)
                {
                    Logger.Instance.Write("Deleting appointment for execute  of job " + ijhHistory.JobName + " on server " + ijhHistory.Server.Name);
                    // Null when the run was never shown, or was already cleared by
                    // ClearAppointmentsForServer.
                    Appointment appForDelete = (Appointment)jobExecute.Appointment;
                    if (appForDelete != null)
                    {
                        m_allowDeleteAppointments = true;
                        schedulerStorage1.Appointments.Remove(appForDelete);
                        m_allowDeleteAppointments = false;
                        // Clearing the reference keeps a later delete pass from removing the same
                        // appointment again.
                        jobExecute.Appointment = null;
                    }
                }
                checkResources();
                deleteServiceAppointmentsForJobHistory(ijhHistory);
            }
        }

        #endregion Public Protected

        /// <summary>
        /// The server must not be null, because it is used at once. AddAppointmentsForJob only adds
        /// a disabled job's appointments when Options.Instance.ShowDisabledJobs is true, so with
        /// that option off this call adds nothing.
        /// </summary>
        public void AddAppointmentsForDisabledJobs(IServer isServer)
        {
            raiseProgress(string.Format(Resources.Resource.strAddApp, isServer.Name), 1);
            foreach (IJob job in isServer.Jobs)
            {
                if (!job.Enabled)
                {
                    AddAppointmentsForJob(job);
                }
            }
        }

        /// <summary>
        /// Forgets a server. The max-count flag is reset first, so the question can be asked again
        /// on the next load. An unknown server returns without changes. Its appointments are not
        /// removed here.
        /// </summary>
        public void DeleteStorageForServer(IServer server)
        {
            m_maxAppointmentsCountException = false;
            ServerStorage info = m_serversStorage[server];
            if (info == null) return;
            m_serversStorage.Remove(info);
        }


        #region Private Protected

        private void checkResources()
        {
        }

        /// <summary>
        /// Formats the server's clock offset for the resource caption as " (+H:MM)" or " (-H:MM)".
        /// For example, DeltaMinutes = 125 gives hours 2 and minutes 5, so " (+2:05)", and
        /// DeltaMinutes = -90 gives " (-1:30)". A null storage, a zero offset, or an offset under
        /// one minute such as 0.5 gives an empty string.
        /// </summary>
        private string getDeltaTimeString(ServerStorage ss)
        {
            if (ss == null)
            {
                return string.Empty; ;
            }
            if (ss.DeltaMinutes == 0d)
            {
                return string.Empty;
            }

            try
            {
                string resultString = " (";

                if (ss.DeltaMinutes > 0d)
                {
                    resultString += "+";
                }
                else
                {
                    resultString += "-";
                }


                // The cast truncates toward zero, so 119.9 minutes gives 1 hour and the remainder
                // below gives 59 minutes.
                int hours = (int)(Math.Abs(ss.DeltaMinutes) / 60d);
                resultString += hours.ToString();
                // The remainder of the absolute value is cut to whole minutes, so the sign is
                // carried only by the character appended above.
                int minutes = (int)(Math.Abs(ss.DeltaMinutes) % 60d);

                // This is checked after the sign and hours were appended, so the partial text is
                // dropped and nothing is shown for offsets below one minute.
                if (hours == 0 && minutes == 0)
                {
                    return string.Empty;
                }

                // Pads single-digit minutes to two places, so 5 becomes ":05".
                if (minutes >= 0 && minutes < 10)
                {
                    resultString += ":0" + minutes.ToString();
                }
                else
                {
                    resultString += ":" + minutes.ToString();
                }
                resultString += ")";

                return resultString;
            }
            catch
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Resource caption for a server: its name, followed by the offset text only when server
        /// time display is on. Any exception, such as a null server, gives an empty caption.
        /// </summary>
        private string getResourceCaption(IServer server)
        {
            try
            {
                // m_serversStorage[server] may be null for a server not yet added;
                // getDeltaTimeString returns an empty string in that case.
                return server.Name + (m_showServerTime ? getDeltaTimeString(m_serversStorage[server]) : string.Empty);
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// The number returned by ServerStorageCollection.Add is used directly as the ResourceId of
        /// new appointments, so it has to match the Id of that server's resource, which
        /// clearAppointments and the getSeriesAppointment overloads compare against.
        /// AddAppointmentsForJob calls this once per enabled schedule for a server that is usually
        /// already added, so the collection's Add must hand back the existing number for a known
        /// server.
        /// </summary>
        private int addServerStorage(IServer server)
        {
            return m_serversStorage.Add(server);
        }

        /// <summary>
        /// Checked between jobs in AddAppointmentsForServer. Each call of that method resets it to
        /// false on entry, so a cancel requested before the call has no effect.
        /// </summary>
        protected bool m_bCancel;
        public bool Cancel
        {
            set
            {
                m_bCancel = value;
            }
        }

        /// <summary>
        /// Read by generateAppointments. Sheduler or Both lets occurrences in range become
        /// scheduler appointments, and ListView makes in-range occurrences become fakes instead.
        /// </summary>
        WhatLoad m_WhatLoad;

        public WhatLoad WhatLoad
        {
            set
            {
                m_WhatLoad = value;
            }
        }



        /// <summary>
        /// Loads one server. It registers the server, adds the appointments of each of its jobs,
        /// then the appointments of each of its histories, and repaints.
        /// </summary>
        public void AddAppointmentsForServer(IServer sServer)
        {
            // Locking on the control serialises loads started from more than one thread, so two
            // servers are not added in interleaved steps.
            lock (this)
            {
                // Clears any earlier cancel so that only a request made during this load can stop
                // it.
                m_bCancel = false;
                try
                {
                    int iServerIndex = addServerStorage(sServer);
                    System.Diagnostics.Trace.WriteLine("Start Add Appointmenets " + DateTime.Now.ToLongTimeString());
                    foreach (IJob job in sServer.Jobs)
                    {
                        // Returning here leaves the method without refreshSchedulerControl, so the
                        // appointments already added are not repainted by this call.
                        if (m_bCancel) return;
                        raiseProgress(string.Format(Resources.Resource.strAddApp2, job.Name), 1);
                        AddAppointmentsForJob(job);
                    }
                    System.Diagnostics.Trace.Write("End Add Appointmenets " + DateTime.Now.ToLongTimeString());

                    // Histories may be null, for example when run history was not loaded for the
                    // server.
                    if (sServer.Histories != null)
                    {
                        foreach (IJobHistory j in sServer.Histories)
                        {
                            AddAppointmentsForJobHistory_NEW(j, iServerIndex);
                        }
                    }
                    // The refresh runs after all jobs and histories, not after each appointment.
                    refreshSchedulerControl();
                }
                catch (JMException)
                {
                    // A JMException, including the one addAppointmentToStorage throws when the
                    // user declines the maximum count, ends the load but still repaints what was
                    // added. Other exception types go to the caller.
                    refreshSchedulerControl();
                }
            }
        }

        /// <summary>
        /// Empties the current selection, then repaints the scheduler.
        /// </summary>
        protected void refreshSchedulerControl()
        {
            // A zero duration leaves no highlighted cells after a reload.
            schedulerControl1.ActiveView.SelectedInterval.Duration = m_tsZero;
            schedulerControl1.Refresh();
        }

        /// <summary>
        /// Adds the appointments of each enabled schedule of the job, in the view's current
        /// interval. Disabled schedules are skipped. A null job throws at the first log call.
        /// </summary>
        public void AddAppointmentsForJob(IJob ijJob)
        {
            Logger.Instance.Write("Start method AddAppointmentsForJob(IJob ijJob)", ijJob.Name);
            // Same as ijJob.Enabled || ShowDisabledJobs: enabled jobs are always shown, and
            // disabled jobs only when the option is set.
            if ((!Options.Instance.ShowDisabledJobs && ijJob.Enabled) || (Options.Instance.ShowDisabledJobs))
            {
                foreach (ISchedule schedule in ijJob.Schedules)
                {
                    // Schedule-level switch, separate from the job-level check above.
                    if (schedule.IsEnabled)
                    {
                        // The server is added, or found again, for every schedule; the returned
                        // number becomes the appointments' ResourceId.
                        int iServerIndex = addServerStorage(schedule.Job.Server);
                        addAppointmentsForSchedule_NEW(schedule, iServerIndex);
                    }
                }
            }
            Logger.Instance.Write("End method AddAppointmentsForJob(IJob ijJob)");
        }

        /// <summary>
        /// The average-duration line goes after the line that holds the last-occurrence text.
        /// </summary>
        private void SetDescription_NEW(Appointment app, TimeSpan duration)
        {
            // The whole description is rebuilt from the appointment's current start, end and
            // container on each call, so it must run after the Tag container is set.
            app.Description = Resources.Resource.strSerApp + System.Environment.NewLine + getDescriptionForAppointment(app);
            // IndexOf returns at least the length of the series prefix, so any match is greater
            // than zero.
            int iStrLastOcc = app.Description.IndexOf(Resources.Resource.strLastOcc);
            if (iStrLastOcc > 0)
            {
                // The end of the last-occurrence line. Inserting there puts the average duration
                // on its own line right below it.
                int iPos = app.Description.IndexOf(System.Environment.NewLine, iStrLastOcc);
                if (iPos > 0)
                {
                    string strDur = System.Environment.NewLine + Resources.Resource.strAvgDur + duration.ToString();
                    app.Description = app.Description.Insert(iPos, strDur);
                }
            }
        }

        /// <summary>
        /// Turns one occurrence returned by a schedule into a scheduler appointment. Series
        /// occurrences get label 6 and the series prefix; single ones get label 0. Both start with
        /// an Indeterminate container, which the image handler shows with image 3. The appointment
        /// is stored in the schedule's list and in the scheduler storage.
        /// </summary>
        private void AddJMApp(ISchedule iSchedule, int resourceId, IJMAppointment appointment)
        {
            Appointment app = new Appointment();
            // Outside one-control mode the ResourceId stays unset, and clearAppointments then
            // removes the whole storage.
            if (m_useOneControl)
            {
                app.ResourceId = resourceId;
            }
            // Status 2 is set on every job, run, and service appointment this class creates.
            app.StatusId = 2;
            app.Start = appointment.Start;
            app.Duration = appointment.Duration;
            app.Subject = iSchedule.Job.Name;
            app.Location = iSchedule.Job.Server.Name;
            // The container has to be in Tag before getDescriptionForAppointment runs, because
            // that method reads the container without a null check.
            AppointmentContainer ac = new AppointmentContainer(iSchedule, schedulerStorage1);
            ac.State = System.Windows.Forms.CheckState.Indeterminate;
            app.CustomFields["Tag"] = ac;
            // The description is built before fixAppointment, so the first and last occurrence
            // times in the text are the ones before clipping.
            if (appointment.IsSeries)
            {
                app.LabelId = 6;
                app.Description = Resources.Resource.strSerApp + System.Environment.NewLine + getDescriptionForAppointment(app);
            }
            else
            {
                app.LabelId = 0;
                app.Description = getDescriptionForAppointment(app);
            }
            // Clips the appointment to the visible interval. addAppointmentToStorage runs
            // fixAppointment again, which does not change an already clipped appointment.
            fixAppointment(ref app);
            // Keeps the schedule's list free of a second entry for the same appointment.
            if (iSchedule.Appointments.IndexOf(app) == -1)
            {
                iSchedule.Appointments.Add(app);
            }
            addAppointmentToStorage(app);
        }

        /// <summary>
        /// Slot length passed to ISchedule.GetAppointments. It is the Day view scale in the Day
        /// view and one day in every other view.
        /// </summary>
        private TimeSpan GetTimeScale()
        {
            if (schedulerControl1.ActiveViewType == SchedulerViewType.Day)
            {
                return schedulerControl1.DayView.TimeScale;
            }
            return m_tsDay;
        }

        /// <summary>
        /// Adds the appointments of one schedule for the visible interval. The occurrences come
        /// from the schedule itself, which is given the scale, the unite option and the all-day
        /// option.
        /// </summary>
        private void addAppointmentsForSchedule_NEW(ISchedule iSchedule, int resourceId)
        {
            Logger.Instance.Write("Adding appointments for schedule " + iSchedule.Name + " of job " + iSchedule.Job.Name + " on server " + iSchedule.Job.Server.Name);

            // GetVisibleIntervals is called twice, once for each bound, and both calls read the
            // same view state.
            DateTime dtStart = schedulerControl1.ActiveView.GetVisibleIntervals().Start;
            // One second is taken off the end so an occurrence at the next interval's first
            // instant is not included. For a single visible day from 00:00 to the next 00:00,
            // dtEnd is 23:59:59 of the same day.
            DateTime dtEnd = schedulerControl1.ActiveView.GetVisibleIntervals().End.AddSeconds(-1d);
            IList<IJMAppointment> appointments = iSchedule.GetAppointments(dtStart, dtEnd, GetTimeScale(), Options.Instance.IsUniteAppointments, Options.Instance.IsShowAllDayApp);
            foreach (IJMAppointment appointment in appointments)
            {
                AddJMApp(iSchedule, resourceId, appointment);
            }
        }

        /// <summary>
        /// True when no loaded server's current time is later than the start of the visible
        /// interval, meaning the whole visible period lies at or after every server's now. With no
        /// servers loaded it returns true.
        /// </summary>
        public bool IsVisiblePeriodFuture()
        {
            bool bFuture = true;
            foreach (ServerStorage ss in m_serversStorage)
            {
                if (ss.Server.ServerDateTime > schedulerControl1.ActiveView.GetVisibleIntervals().Start)
                {
                    bFuture = false;
                    break;
                }
            }
            return bFuture;
        }

        /// <summary>
        /// Reloads the visible period for every loaded server. For each server it clears the
        /// server's appointments and then adds them again, inside one storage update batch. The
        /// wait cursor is cleared in the finally block even if a load throws.
        /// </summary>
        public void ShowVisiblePeriod()
        {
            UseWaitCursor = true;
            try
            {
                // Storage is schedulerStorage1. Batching holds back change notifications until
                // every server has been reloaded.
                Storage.BeginUpdate();
                foreach (ServerStorage ss in m_serversStorage)
                {
                    ClearAppointmentsForServer(ss.Server);
                    AddAppointmentsForServer(ss.Server);
                }
                Storage.EndUpdate();
            }
            finally
            {
                UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Turns one run into an appointment. Label 1 is used for a successful run and label 2 for
        /// a failed one, and the run keeps a reference to the appointment. When series are on, the
        /// description also shows the history's average duration.
        /// </summary>
        private void AddJMExecute(IJobExecute jeExecute, int resourceId, TimeSpan averageDuration)
        {
            Appointment app = new Appointment();
            if (m_useOneControl)
            {
                app.ResourceId = resourceId;
            }
            app.StatusId = 2;
            app.Start = jeExecute.Start;
            app.Duration = jeExecute.Duration;
            // Labels 1 and 2 are the ones MyInitializeComponent colours and the image and tooltip
            // handlers read.
            app.LabelId = jeExecute.Result ? 1 : 2;
            app.Subject = jeExecute.Owner.JobName;
            app.Location = jeExecute.Owner.Server.Name;
            AppointmentContainer ac = new AppointmentContainer(jeExecute, schedulerStorage1);
            ac.State = System.Windows.Forms.CheckState.Indeterminate;
            app.CustomFields["Tag"] = ac;
            // DeleteAppointmentsForJobHistory uses this reference to find the appointment it must
            // remove.
            jeExecute.Appointment = app;
            // SetDescription_NEW adds the series prefix and the average line to the text.
            if (m_addSeries)
            {
                SetDescription_NEW(app, averageDuration);
            }
            else
            {
                app.Description = getDescriptionForAppointment(app);
            }
            fixAppointment(ref app);
            addAppointmentToStorage(app);
        }

        /// <summary>
        /// True outside the Day view whatever the option says. In the Day view it follows
        /// m_addSeries.
        /// </summary>
        private bool IsSeries
        {
            get
            {
                bool bSeries = m_addSeries;
                if (schedulerControl1.ActiveViewType != SchedulerViewType.Day)
                {
                    bSeries = true;
                }
                return bSeries;
            }
        }

        /// <summary>
        /// Adds the runs of one history for the current view. The history's average duration is
        /// read once and shown on every run. The runs are requested with the Day view scale even
        /// when another view is active.
        /// </summary>
        private void AddAppointmentsForJobHistory_NEW(IJobHistory ijhHistory, int resourceId)
        {
            TimeSpan averageDuration = ijhHistory.AverageDuration;
            // The history merges or selects its runs from the unite option and the scale; this
            // method only turns each returned run into an appointment.
            IJobExecuteCol executes = ijhHistory.GetAppointments(Options.Instance.IsUniteAppointments, schedulerControl1.DayView.TimeScale);
            foreach (IJobExecute jeExecute in executes)
            {
                AddJMExecute(jeExecute, resourceId, averageDuration);
            }
        }

        /// <summary>
        /// Adds runs that start on the same calendar date as Start through
        /// addAppointmentForJobExecute. For each run on any other date, only a fake marker is
        /// placed on that date.
        /// </summary>
        protected void AddAppointmentsForJobHistory(IJobHistory ijhHistory, int resourceId)
        {
            foreach (IJobExecute jeExecute in ijhHistory.Executes)
            {
                // Compares year, month and day only, so the time of day of Start does not matter.
                if (jeExecute.Start.Year == Start.Year && jeExecute.Start.Month == Start.Month && jeExecute.Start.Day == Start.Day)
                    addAppointmentForJobExecute(jeExecute, resourceId);
                else
                    AddFake(resourceId, jeExecute.Start);
            }
        }

        public void SetStatusText(string sText)
        {
            bsiStatus.Caption = sText;
        }

        /// <summary>
        /// Moves one step finer in the Day view slot list and reloads the visible period. If the
        /// scale is not in the list, getCurrentTimeSlot gives -1 and the zoom jumps to slot 0. At
        /// the last slot nothing changes. With n slots at index n-2, it moves to index n-1.
        /// </summary>
        public void ZoomIn()
        {
            int iSlot = getCurrentTimeSlot();
            // The upper bound is the last valid index.
            if (iSlot < schedulerControl1.DayView.TimeSlots.Count - 1)
            {
                schedulerControl1.DayView.TimeScale = schedulerControl1.DayView.TimeSlots[iSlot + 1].Value;
                ShowVisiblePeriod();
            }
        }

        /// <summary>
        /// Moves one step coarser and reloads. At slot 0, or when the current scale is not in the
        /// list, nothing changes.
        /// </summary>
        public void ZoomOut()
        {
            int iSlot = getCurrentTimeSlot();
            if (iSlot > 0)
            {
                schedulerControl1.DayView.TimeScale = schedulerControl1.DayView.TimeSlots[iSlot - 1].Value;
                ShowVisiblePeriod();
            }
        }

        /// <summary>
        /// Sets the hour scale and a visible window of one whole day, then repaints and raises
        /// VisibleAreaChanged. Unlike ZoomIn and ZoomOut, it does not reload appointments.
        /// </summary>
        public void ZoomFullDay()
        {
            schedulerControl1.DayView.TimeScale = m_tsHour;
            // A one-day duration only fits when the start is 00:00. For example, a start of 08:00
            // plus 24h exceeds a day, so setStartTimeCorrectly moves the start to 24h - 24h =
            // 00:00.
            setStartTimeCorrectly(schedulerControl1.DayView.VisibleTime.Start, m_tsDay);
            schedulerControl1.Refresh();
            raiseCalendarEvent();
        }

        /// <summary>
        /// Posts a PageDown key-down message to the scheduler's window, so it scrolls exactly as if
        /// the key had been pressed. Reading Handle creates the window handle if it does not exist
        /// yet.
        /// </summary>
        public void PageDown()
        {
            UnManagedMethods.SendMessage(schedulerControl1.Handle, UnManagedMethods.WM_KEYDOWN, (uint)Keys.PageDown, 0u);
        }

        public void PageUp()
        {
            UnManagedMethods.SendMessage(schedulerControl1.Handle, UnManagedMethods.WM_KEYDOWN, (uint)Keys.PageUp, 0u);
        }

        /// <summary>
        /// Shows the status text in bold for the active control and in regular weight otherwise.
        /// Both fonts are made once from the status item's own font, and later changes to that font
        /// do not affect them.
        /// </summary>
        public void SetStatusFont(bool bIsActiveontrol)
        {
            // Both fonts are assigned together, so checking both for null means they are created
            // exactly once.
            if (fInactive == null && fActive == null)
            {
                fInactive = new Font(bsiStatus.OwnFont, FontStyle.Regular);
                fActive = new Font(bsiStatus.OwnFont, FontStyle.Bold);
            }

            if (bIsActiveontrol)
            {
                bsiStatus.OwnFont = fActive;
            }
            else
            {
                bsiStatus.OwnFont = fInactive;
            }
        }

        #endregion Private Protected

        #region Private methods

        /// <summary>
        /// Sets the Day view's visible time window while keeping it inside one day. If start plus
        /// duration passes 24h, the start is pulled back so the window ends at midnight. For
        /// example, a start of 20:00 with 6h gives 26h, so the start becomes 18:00.
        /// </summary>
        private void setStartTimeCorrectly(TimeSpan tsStart, TimeSpan tsNewDuration)
        {
            // Exactly 24h counts as fitting, so a 00:00 start with a one-day duration is kept.
            if (tsStart + tsNewDuration <= m_tsDay)
            {
                schedulerControl1.DayView.VisibleTime.Start = tsStart;
            }
            else
            {
                schedulerControl1.DayView.VisibleTime.Start = m_tsDay - tsNewDuration;
            }
            schedulerControl1.DayView.VisibleTime.Duration = tsNewDuration;
        }

        /// <summary>
        /// Returns the index of the first Day view slot whose value equals the current scale, or -1
        /// when none does.
        /// </summary>
        private int getCurrentTimeSlot()
        {
            int iCurrent = -1;
            for (int i = 0; i < schedulerControl1.DayView.TimeSlots.Count; i++)
            {
                if (schedulerControl1.DayView.TimeSlots[i].Value.Equals(schedulerControl1.DayView.TimeScale))
                {
                    iCurrent = i;
                    break;
                }
            }
            return iCurrent;
        }

        /// <summary>
        /// Finds the server resource and the time cell under a screen point, for the New Job menu
        /// item. The cell's start and end are wrapped in a new Appointment that is never added to
        /// storage; it only carries the clicked interval. Either part is null when the point is not
        /// over a cell. A container is returned in every case.
        /// </summary>
        private CreateJobContainer getCreateJobContainerByPoint(Point pt)
        {
            DevExpress.XtraScheduler.Resource resource = null;
            Appointment app = null;
            // Control.MousePosition is in screen coordinates, and hit testing needs client
            // coordinates.
            pt = schedulerControl1.PointToClient(pt);
            SchedulerHitInfo hitInfo = schedulerControl1.ActiveView.ViewInfo.CalcHitInfo(pt, true);
            if (hitInfo.ViewInfo != null)
            {
                resource = hitInfo.ViewInfo.Resource;
                if (hitInfo.ViewInfo.Interval != null)
                {
                    // The new appointment covers exactly the clicked cell, so its length equals
                    // the current slot length.
                    app = new Appointment(hitInfo.ViewInfo.Interval.Start, hitInfo.ViewInfo.Interval.End);
                }
            }
            return new CreateJobContainer(resource, app);
        }

        /// <summary>
        /// Raises VisibleAreaChanged unless refreshing is blocked or no handler is attached.
        /// </summary>
        private void raiseCalendarEvent()
        {
            if ((!m_bBlockSchedulerRefreshing) && (VisibleAreaChanged != null))
            {
                VisibleAreaChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Appends one image entry by index into imageCollection1, which the image handler sets as
        /// the list's image source first.
        /// </summary>
        private void addImageByIndex(AppointmentImageInfoCollection c, int index)
        {
            AppointmentImageInfo img = new AppointmentImageInfo();
            img.ImageIndex = index;
            c.Add(img);
        }

        /// <summary>
        /// Raises Progress with a message and a step count. Nothing is built when no handler is
        /// attached.
        /// </summary>
        private void raiseProgress(string sMessage, int iPositionInc)
        {
            if (Progress != null)
            {
                ProgressArgs args = new ProgressArgs();
                args.Message = sMessage;
                args.PositionIncrement = iPositionInc;
                Progress(this, args);
            }
        }

        /// <summary>
        /// Returns the resource Id of the server as an int, or -1 when the server is not loaded.
        /// </summary>
        private int getServerResourceId(IServer server)
        {
            ServerStorage ss = m_serversStorage[server];
            if (ss != null)
            {
                return (int)ss.Resource.Id;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Removes the server's appointments from storage. In one-control mode it removes those on
        /// the server's resource. Otherwise appointments carry no ResourceId, so they cannot be
        /// told apart by server and the storage is emptied completely. A null server does nothing.
        /// </summary>
        private void clearAppointments(IServer isServer)
        {
            if (isServer == null)
            {
                return;
            }
            // use on control
            if (!m_useOneControl)
            {
                // The gate must be open or the deleting handler cancels the Clear.
                m_allowDeleteAppointments = true;
                schedulerStorage1.Appointments.Clear();
                m_allowDeleteAppointments = false;
                return;
            }
            // use for multicontrol
            int resourceId = getServerResourceId(isServer);

            // Matches are collected first and deleted afterwards, because deleting while
            // enumerating the storage items would change the collection being enumerated.
            IList list = new ArrayList();
            foreach (Appointment app in schedulerStorage1.Appointments.Items)
            {
                if ((int)app.ResourceId == resourceId)
                {
                    list.Add(app);
                }
            }

            // One gate opening covers the whole batch of deletes.
            m_allowDeleteAppointments = true;
            foreach (Appointment app in list)
            {
                app.Delete();
            }
            m_allowDeleteAppointments = false;
            checkResources();
        }

        /// <summary>
        /// Copies the fields this class sets on an appointment into a new one with the same start
        /// and end. The Tag container is shared, not copied, so changes made through either
        /// appointment's container show in both. The drag code keeps this copy so handleException
        /// can restore the appointment's state from before the drop.
        /// </summary>
        private Appointment getCloneAppointment(Appointment sourceAppointment)
        {
            Appointment newAppointment = new Appointment(sourceAppointment.Start, sourceAppointment.End);
            newAppointment.Description = sourceAppointment.Description;
            newAppointment.LabelId = sourceAppointment.LabelId;
            newAppointment.Location = sourceAppointment.Location;
            newAppointment.Subject = sourceAppointment.Subject;
            newAppointment.StatusId = sourceAppointment.StatusId;
            // The container is the link back to the schedule or run; the drag tick reads the old
            // server through it.
            newAppointment.CustomFields["Tag"] = sourceAppointment.CustomFields["Tag"];
            newAppointment.ResourceId = sourceAppointment.ResourceId;
            return newAppointment;
        }

        /// <summary>
        /// Raises RefreshPressed so the host reloads the data. Nothing happens when no handler is
        /// attached.
        /// </summary>
        protected void onRefreshPressed()
        {
            if (RefreshPressed != null)
            {
                RefreshPressed(this, EventArgs.Empty);
            }
        }

        #region Colorize

        /// <summary>
        /// Copy of the dragged appointment, taken in the drop handler and used by handleException
        /// to restore it.
        /// </summary>
        protected Appointment m_oldAppointment;

        /// <summary>
        /// Undoes a failed schedule move. It shows the error, adds back the copy taken at the drop,
        /// removes the dropped appointment with the gate open, and repaints.
        /// </summary>
        protected void handleException(Exception exc)
        {

            MiscUtils.MessageError(exc.Message, ParentForm);
            // addAppointmentToStorage may ask the max-count question here too, and it throws if
            // the user declines.
            addAppointmentToStorage(m_oldAppointment);
            m_allowDeleteAppointments = true;
            schedulerStorage1.Appointments.Remove(m_draggedAppointment);
            m_allowDeleteAppointments = false;
            refreshSchedulerControl();
        }

        #endregion Colorize
        #endregion Private methods
        #region Service Appointments

        /// <summary>
        /// Pixels per minute in the Day view, used to turn a clock offset in minutes into a
        /// vertical distance. For example, 24 visible rows of 20 px covering 24 hours give 480 /
        /// 1440 ≈ 0.33 px per minute. Non-Day views and an empty row list give 0.
        /// </summary>
        private double getHeightOfMinute()
        {
            DayViewInfo dvi = schedulerControl1.ActiveView.ViewInfo as DayViewInfo;
            if (dvi != null)
            {
                DayViewRowCollection dvrc = dvi.VisibleRows;
                if (dvrc.Count == 0)
                {
                    return 0d;
                }
                // The span runs from the first visible row's start to the last visible row's end,
                // so only the scrolled-in rows count.
                TimeSpan tsDuration = dvrc[dvrc.Count - 1].Interval.End - dvrc[0].Interval.Start;

                int iHeight = 0;

                foreach (DayViewRow dvr in dvrc)
                {
                    iHeight += dvr.Bounds.Height;
                }

                // The int height is divided by a double, so the result keeps its fraction.
                return iHeight / tsDuration.TotalMinutes;

            }
            return 0d;
        }

        /// <summary>
        /// Point where the offset arrow for a server should end. It is at the server's right edge
        /// minus 2 px, and it sits below the ruler's current-time marker by DeltaMinutes × pixels
        /// per minute. For example, a 90-minute offset at 0.5 px per minute gives 45 px. An empty
        /// point means no arrow. That is the case for a null storage, a server clock in the same
        /// hour as the local clock, a view without a time ruler, a marker not yet laid out, or any
        /// exception.
        /// </summary>
        private Point getStartPoint(ServerStorage ss)
        {
            if (ss == null)
            {
                return Point.Empty;
            }

            Point p;

            try
            {
                // The server time is refreshed on every call, and the paint handlers call this for
                // each separator or header they draw.
                ss.Server.RefreshServerDateTime();
                DateTime dt = ss.Server.ServerDateTime;
                // Only the hour is compared, so offsets that leave the hour unchanged draw no
                // arrow.
                if (dt.Hour == DateTime.Now.Hour)
                {
                    return Point.Empty;
                }

                TimeRulerViewInfo trvi = getTRVI();

                if (trvi == null || trvi.CurrentTimeItems.Count == 0)
                {
                    return Point.Empty;
                }

                Rectangle ttr = trvi.CurrentTimeItems[0].Bounds;
                if (ttr.Bottom == 0)
                {
                    return Point.Empty;
                }

                // A negative DeltaMinutes moves the point above the marker.
                p = new Point(ss.Right - 2, trvi.CurrentTimeItems[0].Bounds.Bottom + (int)(ss.DeltaMinutes * getHeightOfMinute()));
            }
            catch
            {
                return Point.Empty;
            }

            return p;
        }

        /// <summary>
        /// Draws a black horizontal line across a server separator at the height of the ruler's
        /// current-time marker bottom. In views without a time ruler it draws nothing.
        /// </summary>
        private void drawCurrentTimeLine(Graphics g, Rectangle separatorBounds)
        {
            TimeRulerViewInfo trvi = getTRVI();

            if (trvi == null || trvi.CurrentTimeItems.Count == 0)
            {
                return;
            }

            Rectangle ttr = trvi.CurrentTimeItems[0].Bounds;

            // The line uses the marker's bottom edge, the same reference getStartPoint offsets
            // from.
            int iLine = ttr.Bottom;

            
            g.DrawLine(System.Drawing.Pens.Black, separatorBounds.X, iLine, separatorBounds.X + separatorBounds.Width - 1, iLine);
        }

        /// <summary>
        /// Returns the first time ruler of the Day view layout, or null when the active view is not
        /// a Day-type view.
        /// </summary>
        private TimeRulerViewInfo getTRVI()
        {
            DayViewInfo dvi = schedulerControl1.ActiveView.ViewInfo as DayViewInfo;
            if (dvi == null)
            {
                return null;
            }
            // The Day view is set up with one time ruler, and the first one is the one used for
            // the current-time marker.
            return dvi.TimeRulers[0] as DevExpress.XtraScheduler.Drawing.TimeRulerViewInfo;
        }

        /// <summary>
        /// Finds the server whose recorded separator span contains the given bounds horizontally.
        /// Left and Right are set by CustomDrawResourceHeader, so the match depends on the headers
        /// having been painted first. Returns the first match, or null.
        /// </summary>
        private ServerStorage getServerStorageFromBounds(Rectangle bounds)
        {
            if (m_serversStorage == null)
            {
                return null;
            }
            foreach (ServerStorage ss in m_serversStorage)
            {
                // The bounds must lie entirely within the span, left and right edges included.
                if (ss.Left <= bounds.Left && ss.Right >= bounds.Right)
                {
                    return ss;
                }
            }
            return null;
        }

        /// <summary>
        /// Fills a rectangle with a linear gradient through the paint cache. An empty rectangle is
        /// skipped, because LinearGradientBrush throws for a rectangle with zero width or height.
        /// </summary>
        private void fillGradient(GraphicsCache cache, Rectangle r, Color c1, Color c2, int angle)
        {
            // The separator can be laid out with zero width, for example in a narrow control.
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            using (LinearGradientBrush lgb = new LinearGradientBrush(r, c1, c2, angle))
            {
                cache.FillRectangle(lgb, r);
            }
        }

        /// <summary>
        /// Draws the first image of imageList1 so that its right edge touches the point and it is
        /// centred on it vertically. A null graphics or an empty point draws nothing.
        /// </summary>
        private void drawArrow(Graphics g, Point startPoint)
        {
            if (g == null || startPoint.IsEmpty)
            {
                return;
            }
            // Shifting by the full width and half the height makes the image point at startPoint
            // from the left.
            Point arrowPoint = new Point(startPoint.X - imageList1.Images[0].Width, startPoint.Y - imageList1.Images[0].Height / 2);
            g.DrawImage(imageList1.Images[0], arrowPoint);
        }

        #endregion Service Appointments

        /// <summary>
        /// Last instant inside the visible interval, one millisecond before its exclusive end. For
        /// a single visible day it is 23:59:59.999 of that day.
        /// </summary>
        public DateTime End
        {
            get
            {
                return schedulerControl1.ActiveView.GetVisibleIntervals().End.AddMilliseconds(-1d);
            }
        }

        public ServerStorageCollection ServerStorages
        {
            get
            {
                return m_serversStorage;
            }
        }

        public SchedulerControl Scheduler
        {
            get
            {
                return schedulerControl1;
            }
        }

        public SchedulerStorage Storage
        {
            get
            {
                return schedulerStorage1;
            }
        }

        /// <summary>
        /// Fits an appointment to the view. When all-day items are not put at the top, it clips the
        /// appointment to the visible interval and clears AllDay. Otherwise it marks long items as
        /// all-day instead of clipping them.
        /// </summary>
        private void fixAppointment(ref Appointment app)
        {
            if (!m_putAllDayAppointmentsToTheTopOfControl)
            {
                app.AllDay = false;
                // Starts at or before the visible start are moved to 1 ms after it, so the item
                // does not begin on the interval edge. This happens only if that does not pass the
                // item's end.
                if (app.Start <= schedulerControl1.ActiveView.GetVisibleIntervals().Start)
                {
                    DateTime dtTemp = schedulerControl1.ActiveView.GetVisibleIntervals().Start;
                    // For example, with a visible start of 00:00 and an item from the previous day
                    // 22:00 to 02:00, the start becomes 00:00:00.001 and the end stays 02:00.
                    dtTemp = dtTemp.AddMilliseconds(1d);
                    if (dtTemp <= app.End)
                    {
                        // Setting Start keeps the duration, so the end is set again.
                        DateTime dtEnd = app.End;
                        app.Start = dtTemp;
                        app.End = dtEnd;
                    }
                }
                // Ends at or after End are pulled to 1 ms before End. For example, with End at
                // 23:59:59.999, an item ending 02:00 the next day ends at 23:59:59.998. This
                // happens only if the new end is not before the start.
                if (app.End >= End)
                {
                    // Both clips keep the item inside [visible start, End] without touching either
                    // edge.
                    DateTime dtTemp = End.AddMilliseconds(-1d);
                    if (dtTemp >= app.Start)
                    {
                        app.End = dtTemp;
                    }
                }
            }
            else
            {
                // tsDt is negative when the item ends after End, so any item that starts at or
                // before the visible start and ends within 60 seconds of End, or later, becomes
                // all-day.
                TimeSpan tsDt = End - app.End;
                if (app.Start <= schedulerControl1.ActiveView.GetVisibleIntervals().Start && tsDt.TotalSeconds <= 60)
                    app.AllDay = true;
            }
        }

        /// <summary>
        /// Counts storage appointments whose start lies within [Start, End]. In the Day view, Start
        /// begins at the visible time of day, so items earlier in the day are not counted.
        /// </summary>
        protected int GetCountApp()
        {
            int iCount = 0;
            foreach (Appointment ap in schedulerStorage1.Appointments.Items)
            {
                // Both bounds are inclusive. Every appointment in storage is checked, whatever its
                // resource.
                if (ap.Start >= this.Start && ap.Start <= this.End)
                {
                    iCount++;
                }
            }
            return iCount;
        }


        /// <summary>
        /// Adds an appointment to storage after fitting it to the view. When warnings are on, auto
        /// refresh is off and the question has not been refused yet, it asks once the count of
        /// items in view equals the maximum. A No stops the whole load.
        /// </summary>
        protected void addAppointmentToStorage(Appointment app)
        {
            fixAppointment(ref app);

            // The count is compared with ==, so the question comes up as the count reaches the
            // maximum. After a Yes the count goes past the maximum, and the question is not asked
            // again for the same view.
            if (IsShowWarning && !Options.Instance.IsAutoRefresh && GetCountApp() == Options.Instance.MaxAppointmentsCount && !m_maxAppointmentsCountException)
            {
                if (MiscUtils.MessageQuestion(Resources.Resource.queMaxJobCount, ParentForm) == DialogResult.No)
                {
                    // Remembered so that later adds in the same load do not ask again.
                    m_maxAppointmentsCountException = true;
                    if (StopReading != null)
                        StopReading(this, EventArgs.Empty);
                    // AddAppointmentsForServer catches this JMException and repaints what was
                    // loaded before it.
                    throw new JMException(JMResult.UserError, "queMaxJobCount");
                }
            }
            schedulerStorage1.Appointments.Add(app);

        }

        public AppointmentCollection Appointments
        {
            get
            {
                return schedulerStorage1.Appointments.Items;
            }
        }

        /// <summary>
        /// True when the date is the last day DateTime can represent, whatever the time of day.
        /// </summary>
        private bool isEndDateUnreal(DateTime dtDate)
        {
            return dtDate.Year == 9999 && dtDate.Month == 12 && dtDate.Day == 31;
        }

        /// <summary>
        /// Rounds a time down to the start of its zoom slot and drops the seconds. The minutes of
        /// the day are reduced modulo the scale in minutes. For example, with a 15-minute scale,
        /// 10:37:42 gives 637 % 15 = 7, so 10:30:00. Only the Hours and Minutes parts of the scale
        /// are used.
        /// </summary>
        private DateTime getDateTimeForServiceApp(DateTime dtHere)
        {
            int differenceInTime;
            // Milliseconds are not removed, so an input with milliseconds keeps them in the
            // result.
            differenceInTime = (dtHere.TimeOfDay.Hours * 60 + dtHere.TimeOfDay.Minutes)
                % (schedulerControl1.DayView.TimeScale.Hours * 60 + schedulerControl1.DayView.TimeScale.Minutes);
            // Seconds are taken off after the minutes, so the result lands on a whole minute.
            return dtHere.AddMinutes(-differenceInTime).AddSeconds(-dtHere.Second);
        }

        /// <summary>
        /// Creates and stores the placeholder appointment for one slot. It gets label 3 and the
        /// click-to-zoom subject. Its length is one Day view slot in the Day view and 6 hours in
        /// other views. The caller keeps it in a ServiceAppointment. addAppointmentToStorage may
        /// throw if the user refuses the maximum count, and then no ServiceAppointment is recorded.
        /// </summary>
        private Appointment createAppToServiceApp(DateTime dtToCreate, int resourceId)
        {
            Appointment app = new Appointment();
            app.Start = dtToCreate;
            // Only the Day view has time slots to match, so other views use the fixed block below.
            if (schedulerControl1.ActiveViewType == SchedulerViewType.Day)
            {
                app.Duration = schedulerControl1.DayView.TimeScale;
            }
            else
            {
                // A fixed block used in the week and month views.
                app.Duration = new TimeSpan(6, 0, 0);
            }
            app.StatusId = 2;
            if (m_useOneControl)
            {
                app.ResourceId = resourceId;
            }
            app.Subject = m_sClickToZoom;
            app.Location = string.Empty;
            app.Description = string.Empty;
            app.LabelId = 3;
            addAppointmentToStorage(app);
            return app;
        }

        /// <summary>
        /// Records a job occurrence that falls off the zoom grid. The time is rounded to its slot
        /// start. If a service appointment already starts there, the job is added to it; otherwise
        /// a new one is created on the given resource. A job already present under the same name on
        /// the same server is not added twice.
        /// </summary>
        protected void addServiceAppointmentForJob(DateTime dtHere, IJob ijJob, int resourceId)
        {
            DateTime dt = getDateTimeForServiceApp(dtHere);
            bool bNormal = true;
            foreach (ServiceAppointment sa in m_ServiceApps)
            {
                // Matching is by start time only, not by resource, so items of different servers
                // at the same slot share one service appointment.
                if (sa.App.Start == dt)
                {
                    IJob job = sa.Jobs[ijJob.Name];
                    // Adds the job unless one with the same name and the same server name is
                    // already listed.
                    if (job == null || (job != null && job.Server.Name != ijJob.Server.Name))
                    {
                        sa.Jobs.Add(ijJob);
                    }
                    bNormal = false;
                    break;
                }
            }
            if (bNormal)
            {
                ServiceAppointment sa = new ServiceAppointment();
                sa.Jobs.Add(ijJob);
                sa.App = createAppToServiceApp(dt, resourceId);
                m_ServiceApps.Add(sa);
            }
        }

        /// <summary>
        /// Same as addServiceAppointmentForJob, but for a history's run. A history already listed
        /// under the same job name and server name is not added twice.
        /// </summary>
        private void addServiceAppointmentForJobHistory(DateTime dtHere, IJobHistory ijhHistory, int resourceId)
        {
            DateTime dt = getDateTimeForServiceApp(dtHere);
            bool bNormal = true;
            foreach (ServiceAppointment sa in m_ServiceApps)
            {
                if (sa.App.Start == dt)
                {
                    IJobHistory ijh = sa.Histories[ijhHistory.JobName];
                    if (ijh == null || (ijh != null && ijh.Server.Name != ijhHistory.Server.Name))
                    {
                        sa.Histories.Add(ijhHistory);
                    }
                    bNormal = false;
                    break;
                }
            }
            if (bNormal)
            {
                ServiceAppointment sa = new ServiceAppointment();
                sa.Histories.Add(ijhHistory);
                sa.App = createAppToServiceApp(dt, resourceId);
                m_ServiceApps.Add(sa);
            }
        }

        /// <summary>
        /// Removes the job from every service appointment. Any service appointment left with no
        /// jobs and no histories is removed from storage and from the list, with the gate open
        /// around the storage call.
        /// </summary>
        private void deleteServiceAppointmentsForJob(IJob ijJob)
        {
            // Walks backwards because entries are removed from m_ServiceApps inside the loop.
            for (int i = m_ServiceApps.Count - 1; i >= 0; i--)
            {
                ServiceAppointment sa = m_ServiceApps[i];
                if (sa.Jobs.Contains(ijJob))
                {
                    sa.Jobs.Remove(ijJob);
                }
                // This also removes service appointments that were already empty before this call.
                if (sa.Jobs.Count == 0 && sa.Histories.Count == 0)
                {
                    m_allowDeleteAppointments = true;
                    schedulerStorage1.Appointments.Remove(sa.App);
                    m_allowDeleteAppointments = false;
                    sa.App = null;
                    m_ServiceApps.Remove(sa);
                }
            }
            checkResources();
        }

        /// <summary>
        /// Same as deleteServiceAppointmentsForJob, but it removes a history instead of a job.
        /// </summary>
        private void deleteServiceAppointmentsForJobHistory(IJobHistory ijhHistory)
        {
            for (int i = m_ServiceApps.Count - 1; i >= 0; i--)
            {
                ServiceAppointment sa = m_ServiceApps[i];
                if (sa.Histories.Contains(ijhHistory))
                {
                    sa.Histories.Remove(ijhHistory);
                }
                if (sa.Jobs.Count == 0 && sa.Histories.Count == 0)
                {
                    m_allowDeleteAppointments = true;
                    schedulerStorage1.Appointments.Remove(sa.App);
                    m_allowDeleteAppointments = false;
                    sa.App = null;
                    m_ServiceApps.Remove(sa);
                }
            }
            checkResources();
        }

        /// <summary>
        /// Places one run in the view. It becomes a real appointment when the Day view is active,
        /// or when zoom placement is off, and when its start lies on a slot boundary. Otherwise it
        /// is added to a service appointment at its slot, or, outside the Day view, at the start of
        /// its day. With series on, it is merged into the existing appointment for the same job on
        /// the same resource.
        /// </summary>
        private void addAppointmentForJobExecute(IJobExecute jeExecute, int resourceId)
        {
            Logger.Instance.Write("Adding appointments for history execute at " + jeExecute.Start.ToString() + " of job " + jeExecute.Owner.JobName + " on server " + jeExecute.Owner.Server.Name);
            // With zoom placement off, every run becomes a real appointment in every view.
            if (schedulerControl1.ActiveViewType == SchedulerViewType.Day || !m_addAppointmentWithZoom)
            {
                // For example, with a 15-minute scale, a run at 10:30 gives 630 % 15 = 0 and is
                // shown as is, while a run at 10:37 goes to the 10:30 service appointment.
                if (IsTimeAccordingToScale(jeExecute.Start.TimeOfDay) || !m_addAppointmentWithZoom)
                {
                    Appointment app = new Appointment();
                    if (m_useOneControl)
                    {
                        app.ResourceId = resourceId;
                    }
                    app.StatusId = 2;
                    app.Start = jeExecute.Start;
                    app.Duration = jeExecute.Duration;
                    app.LabelId = jeExecute.Result ? 1 : 2;
                    app.Subject = jeExecute.Owner.JobName;
                    app.Location = jeExecute.Owner.Server.Name;
                    AppointmentContainer ac = new AppointmentContainer(jeExecute, schedulerStorage1);
                    ac.State = System.Windows.Forms.CheckState.Indeterminate;
                    app.CustomFields["Tag"] = ac;
                    jeExecute.Appointment = app;

                    // When merged, app is not added to storage, but the run still refers to it.
                    Appointment seriesAppointment = null;
                    if (m_addSeries)
                    {
                        seriesAppointment = getSeriesAppointment(jeExecute, resourceId);
                    }
                    if (seriesAppointment != null)
                    {
                        addToSeries(seriesAppointment, app);
                    }
                    else
                    {
                        addAppointmentToStorage(app);
                    }

                    // The description is set after storing or merging, so it describes app itself,
                    // not the series it may have joined.
                    app.Description = getDescriptionForAppointment(app);
                }
                else
                {
                    addServiceAppointmentForJobHistory(jeExecute.Start, jeExecute.Owner, resourceId);
                }
            }
            else
            {
                // Subtracting the time of day gives midnight, so outside the Day view all such
                // runs of one day share one service appointment.
                addServiceAppointmentForJobHistory(jeExecute.Start.AddSeconds(-jeExecute.Start.TimeOfDay.TotalSeconds), jeExecute.Owner, resourceId);
            }
        }

        /// <summary>
        /// Builds the text shown in tooltips and descriptions. It has first and last occurrence
        /// lines, a blank line, the schedule text, and the job description. For a run, the job is
        /// looked up by name on the run's server, and its result is added to the schedule text. The
        /// Tag container must be set, because it is used without a null check.
        /// </summary>
        protected string getDescriptionForAppointment(Appointment app)
        {
            StringBuilder sbResult = new StringBuilder();
            AppointmentContainer ss = app.CustomFields["Tag"] as AppointmentContainer;
            string sJobDesc = string.Empty;
            string sSheduleDesc = Resources.Resource.strJobSched;
            // For a run, the job's description and schedule come from the job found by name, not
            // from the run itself.
            if (ss.JobExecute != null)
            {
                // Null when no job of that name exists on the server any more, which makes the
                // next line throw.
                IJob job = ss.JobExecute.Owner.Server.Jobs[ss.JobExecute.Owner.JobName];
                sJobDesc = Resources.Resource.strJobDesc + job.Description;
                sSheduleDesc = Resources.Resource.strJobSched + (new JobWrapperBase(job)).ScheduleDescription + System.Environment.NewLine + Resources.Resource.strLastRes + (ss.JobExecute.Result ? Resources.Resource.strSuccess : Resources.Resource.strFailed);
            }
            else
                if (ss.Schedule != null)
                {
                    sJobDesc = Resources.Resource.strJobDesc + ss.Schedule.Job.Description;
                    sSheduleDesc += ss.Schedule.Description;
                }

            // The first and last occurrence lines are the appointment's own start and end, so a
            // widened series shows its whole range.
            sbResult.Append(Resources.Resource.strFirstOcc);
            sbResult.Append(app.Start.ToString());
            sbResult.Append(System.Environment.NewLine);
            sbResult.Append(Resources.Resource.strLastOcc);
            sbResult.Append(app.End.ToString());
            sbResult.Append(System.Environment.NewLine);
            sbResult.Append(System.Environment.NewLine);
            sbResult.Append(sSheduleDesc);
            sbResult.Append(System.Environment.NewLine);
            sbResult.Append(sJobDesc);

            return sbResult.ToString();
        }

        /// <summary>
        /// Merges one appointment into a series appointment and sets the series label. The series
        /// range is widened to cover the new item, but only where the item lies within the view.
        /// Its duration count and state are updated, its description is rebuilt with the average
        /// duration, and it is fitted to the view again. For example, a series from 10:00 to 11:00
        /// and a run from 09:00 to 09:30 inside the view give a series from 09:00 to 11:00.
        /// </summary>
        protected void addToSeries(Appointment seriesAppointment, Appointment appToAdd)
        {
            // An item with exactly the series range is ignored, so its duration is not counted.
            if (seriesAppointment.Start == appToAdd.Start && seriesAppointment.End == appToAdd.End)
            {
                return;
            }
            seriesAppointment.LabelId = 6;

            // Setting Start keeps the duration, so End is saved and set again to keep the old end.
            if (appToAdd.Start < seriesAppointment.Start && appToAdd.Start >= schedulerControl1.ActiveView.GetVisibleIntervals().Start)
            {
                DateTime dtEnd = seriesAppointment.End;
                seriesAppointment.Start = appToAdd.Start;
                seriesAppointment.End = dtEnd;
            }
            // End is set first, then Start is written back, so the saved start stays in place.
            if (appToAdd.End > seriesAppointment.End && appToAdd.End <= End)
            {
                DateTime dtStart = seriesAppointment.Start;
                seriesAppointment.End = appToAdd.End;
                seriesAppointment.Start = dtStart;
            }

            AppointmentContainer acApp = appToAdd.CustomFields["Tag"] as AppointmentContainer;
            AppointmentContainer acSerApp = seriesAppointment.CustomFields["Tag"] as AppointmentContainer;

            // A run adds its own duration. A schedule occurrence adds its job's planned duration
            // instead.
            if (acApp.JobExecute != null)
            {
                acSerApp.AddDuration(acApp.JobExecute.Duration);
                // For runs the series state starts undecided, with the series' own run; it stays
                // Checked while every run succeeded and turns Unchecked after any failure.
                acSerApp.State = acApp.JobExecute.Result && (acSerApp.State == System.Windows.Forms.CheckState.Checked || (acSerApp.State == System.Windows.Forms.CheckState.Indeterminate && acSerApp.JobExecute.Result))
                    ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
            }
            else
                if (acApp.Schedule != null)
                {
                    // The planned duration is read from the series' own schedule, which belongs to
                    // the same job as the added occurrence.
                    acSerApp.AddDuration(acSerApp.Schedule.Job.Duration);
                    acSerApp.State = System.Windows.Forms.CheckState.Indeterminate;
                }


            // Rebuilt from scratch, so any earlier average line is replaced, not repeated.
            seriesAppointment.Description = Resources.Resource.strSerApp + System.Environment.NewLine + getDescriptionForAppointment(seriesAppointment);


            // Same insertion as SetDescription_NEW, using the container's running average.
            int iStrLastOcc = seriesAppointment.Description.IndexOf(Resources.Resource.strLastOcc);
            if (iStrLastOcc > 0)
            {
                int iPos = seriesAppointment.Description.IndexOf(System.Environment.NewLine, iStrLastOcc);
                if (iPos > 0)
                {
                    string strDur = System.Environment.NewLine + Resources.Resource.strAvgDur + acSerApp.AverageDuration.ToString();
                    seriesAppointment.Description = seriesAppointment.Description.Insert(iPos, strDur);
                }
            }

            // Widening may have moved the series past the view edges, so it is clipped again.
            fixAppointment(ref seriesAppointment);
        }

        /// <summary>
        /// Finds the first storage appointment on the given resource whose container refers to this
        /// same schedule object, or returns null. Appointments whose Tag is empty are skipped.
        /// </summary>
        protected Appointment getSeriesAppointment(ISchedule schedule, int resourceId)
        {
            foreach (Appointment ap in schedulerStorage1.Appointments.Items)
            {
                if ((int)ap.ResourceId == resourceId && ap.CustomFields["Tag"] != null && (ap.Tag as AppointmentContainer).Schedule == schedule)
                {
                    return ap;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first storage appointment on the given resource that comes from a run of the
        /// same job, matched on both job ID and job name. Schedule and service appointments are
        /// skipped.
        /// </summary>
        private Appointment getSeriesAppointment(IJobExecute jobExecute, int resourceId)
        {
            foreach (Appointment ap in schedulerStorage1.Appointments.Items)
            {
                AppointmentContainer ss = ap.CustomFields["Tag"] as AppointmentContainer;
                if (ss != null && ss.JobExecute != null && (int)ap.ResourceId == resourceId && ss.JobExecute.Owner.JobID == jobExecute.Owner.JobID && ss.JobExecute.Owner.JobName == jobExecute.Owner.JobName)
                {
                    return ap;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the occurrences of a schedule from a first date up to the end of the visible
        /// month. An occurrence inside the visible window, not before the server's now and not
        /// after the schedule's end becomes an appointment, a series member, or a service entry. An
        /// occurrence in the future outside that window becomes a fake day marker. After each
        /// occurrence the next date is computed from the schedule's frequency. A once-only schedule
        /// stops after its first pass.
        /// </summary>
        protected virtual void generateAppointments(ISchedule iSchedule, DateTime dtNextExecute, int resourceId)
        {
            Logger.Instance.Write("Generate appointments for schedule " + iSchedule.Name + " of job " + iSchedule.Job.Name + " on server " + iSchedule.Job.Server.Name);

            // MonthEnd is the end of the month containing the visible start, so later occurrences
            // of that month are still walked to place fakes.
            while (dtNextExecute <= MonthEnd)
            {

                //check if date fit to load (for Scheduler or List)
                if (dtNextExecute <= End && dtNextExecute <= iSchedule.ActiveEndDateTime
                    && dtNextExecute >= iSchedule.Job.Server.ServerDateTime
                    && dtNextExecute >= schedulerControl1.ActiveView.GetVisibleIntervals().Start
                    && ((this.m_WhatLoad == WhatLoad.Sheduler) || (this.m_WhatLoad == WhatLoad.Both)))
                {
                    // With zoom placement on outside the Day view, every in-range occurrence goes
                    // into a day-level service appointment.
                    if (schedulerControl1.ActiveViewType == SchedulerViewType.Day || !m_addAppointmentWithZoom)
                    {
                        // Off-grid times go to the slot's service appointment unless zoom
                        // placement is off.
                        if (IsTimeAccordingToScale(dtNextExecute.TimeOfDay) || !m_addAppointmentWithZoom)
                        {
                            Appointment app = new Appointment();
                            if (m_useOneControl)
                            {
                                app.ResourceId = resourceId;
                            }
                            app.StatusId = 2;
                            app.Start = dtNextExecute;
                            app.Duration = iSchedule.Job.Duration;
                            app.Subject = iSchedule.Job.Name;
                            app.Location = iSchedule.Job.Server.Name;
                            AppointmentContainer ac = new AppointmentContainer(iSchedule, schedulerStorage1);
                            ac.State = System.Windows.Forms.CheckState.Indeterminate;

                            Appointment seriesAppointment = null;
                            app.CustomFields["Tag"] = ac;
                            // With series on, occurrences of the same schedule on the same
                            // resource are merged into the first one stored.
                            if (m_addSeries)
                            {
                                seriesAppointment = getSeriesAppointment(iSchedule, resourceId);
                            }
                            if (seriesAppointment != null)
                            {
                                addToSeries(seriesAppointment, app);
                                // Keeps the schedule's list pointing at the series appointment,
                                // and only once.
                                if (iSchedule.Appointments.IndexOf(seriesAppointment) == -1)
                                {
                                    iSchedule.Appointments.Add(seriesAppointment);
                                }
                            }
                            else
                            {
                                addAppointmentToStorage(app);
                                iSchedule.Appointments.Add(app);
                            }

                            // Set after storing, so clipping may already have moved the start or
                            // end shown in the text.
                            app.Description = getDescriptionForAppointment(app);
                        }
                        else
                        {
                            // The exact time is passed; addServiceAppointmentForJob rounds it down
                            // to its slot.
                            addServiceAppointmentForJob(dtNextExecute, iSchedule.Job, resourceId);
                        }
                    }
                    else
                    {
                        // Subtracting the time of day gives midnight, so all such occurrences of a
                        // day share one service appointment.
                        addServiceAppointmentForJob(dtNextExecute.AddSeconds(-dtNextExecute.TimeOfDay.TotalSeconds), iSchedule.Job, resourceId);
                    }
                }
                //add fake appointments to set the server well
                // do not add fakes what is before current time for Sherduler, but for List leave fakes
                else if (dtNextExecute > iSchedule.Job.Server.ServerDateTime &&
                    (dtNextExecute < Start || (dtNextExecute > End && dtNextExecute <= MonthEnd) || (m_WhatLoad == WhatLoad.ListView && dtNextExecute >= Start && dtNextExecute <= End)))
                    AddFake(resourceId, dtNextExecute);

                // A once-only schedule produces a single occurrence.
                if (iSchedule.FrequencyType == ScheduleFrequencyType.Once)
                {
                    break;
                }
                // Stays true unless a sub-day step still fits in the current day.
                bool bRecalculate = true;
                // Sub-day repeats step within the day while more than one interval remains before
                // the schedule's end time of day. For example, with a start at 08:00, every 2
                // hours and an end at 11:00, the steps are 08:00 and 10:00 (3h > 2h); at 10:00
                // only 1h is left, so the next date starts a new day.
                switch (iSchedule.FrequencySubDay)
                {
                    case ScheduleFrequencySubDay.Minute:
                        // Only the time of day of ActiveEndDateTime is used here, as the daily
                        // cut-off.
                        if (iSchedule.ActiveEndDateTime.TimeOfDay - dtNextExecute.TimeOfDay > new TimeSpan(0, iSchedule.FrequencySubDayInterval, 0))
                        {
                            dtNextExecute = dtNextExecute.AddMinutes(iSchedule.FrequencySubDayInterval);
                            bRecalculate = false;
                        }
                        break;
                    case ScheduleFrequencySubDay.Hour:
                        // Same rule as the minute case, in hours.
                        if (iSchedule.ActiveEndDateTime.TimeOfDay - dtNextExecute.TimeOfDay > new TimeSpan(iSchedule.FrequencySubDayInterval, 0, 0))
                        {
                            dtNextExecute = dtNextExecute.AddHours(iSchedule.FrequencySubDayInterval);
                            bRecalculate = false;
                        }
                        break;
                }

                // The Once test cannot pass here, because the loop already broke for once-only
                // schedules.
                if (bRecalculate || (iSchedule.FrequencyType == ScheduleFrequencyType.Once))// added for once
                {
                    // Each new day starts again at the schedule's start time of day.
                    dtNextExecute = new DateTime(dtNextExecute.Year, dtNextExecute.Month, dtNextExecute.Day, iSchedule.ActiveStartDateTime.Hour, iSchedule.ActiveStartDateTime.Minute, iSchedule.ActiveStartDateTime.Second);
                    switch (iSchedule.FrequencyType)
                    {
                        case ScheduleFrequencyType.Weekly:
                            // One call handles one weekday. addAppointmentsForSchedule starts a
                            // separate walk for each set day, so each walk moves whole weeks.
                            dtNextExecute = dtNextExecute.AddDays(7 * iSchedule.FrequencyRecurrenceFactor);
                            break;

                        case ScheduleFrequencyType.Daily:
                            // FrequencyInterval is the number of days between runs, for example 2
                            // for every other day.
                            dtNextExecute = dtNextExecute.AddDays(iSchedule.FrequencyInterval);
                            break;

                        // Moves ahead FrequencyRecurrenceFactor months, then sets the day of month
                        // again, skipping months that are too short for it.
                        case ScheduleFrequencyType.MonthlyDays:
                            dtNextExecute = GetNextCorrectMonthDay(getNextMonthForMontlyRelative(dtNextExecute, iSchedule), iSchedule);
                            break;

                        // The next date is the matching relative day in the month that is
                        // FrequencyRecurrenceFactor months later. These cases walk on from there
                        // recursively, and the loop then continues from the same date.
                        case ScheduleFrequencyType.MonthlyRelative:
                            switch (iSchedule.FrequencyInterval)
                            {
                                case 1: //Sunday
                                case 2: //Monday
                                case 3: //Tuesday
                                case 4: //Wednesday
                                case 5: //Thursday
                                case 6: //Friday
                                case 7: //Saturday
                                    dtNextExecute = GetNthWeekDay(getNextMonthForMontlyRelative(dtNextExecute, iSchedule), dtNextExecute.DayOfWeek, iSchedule);
                                    generateAppointments(iSchedule, dtNextExecute, resourceId);
                                    break;

                                case 8://Any Day
                                    dtNextExecute = GetNthDay(getNextMonthForMontlyRelative(dtNextExecute, iSchedule), iSchedule);
                                    generateAppointments(iSchedule, dtNextExecute, resourceId);
                                    break;

                                case 9://Week days
                                    dtNextExecute = GetNthWorkWeekDay(getNextMonthForMontlyRelative(dtNextExecute, iSchedule), iSchedule);
                                    generateAppointments(iSchedule, dtNextExecute, resourceId);
                                    break;

                                case 10://Week end days
                                    dtNextExecute = GetNthWeekEndDay(getNextMonthForMontlyRelative(dtNextExecute, iSchedule), iSchedule);
                                    generateAppointments(iSchedule, dtNextExecute, resourceId);
                                    break;
                            }
                            break;

                        case ScheduleFrequencyType.Once:
                            dtNextExecute = MonthEnd;
                            dtNextExecute = dtNextExecute.AddDays(1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// True when any storage appointment starts at exactly this time. It does not check the
        /// label or the resource.
        /// </summary>
        protected bool IsExistFake(DateTime dt)
        {
            foreach (Appointment ap in schedulerStorage1.Appointments.Items)
            {
                if (ap.Start == dt)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a zero-length marker at one second past midnight of the given day, on the given
        /// resource. At most one is added per day, because IsExistFake finds an earlier one at the
        /// same time on any resource. The marker uses label 4, which AppointmentViewInfoCustomizing
        /// paints transparent. It is a pattern that recurs daily for exactly one occurrence.
        /// </summary>
        protected void AddFake(int resourceId, DateTime dtNextExecute)
        {
            // One second past midnight gives a time that real occurrences rounded to slots do not
            // normally share.
            DateTime dt = MiscUtils.DayStart(dtNextExecute).AddSeconds(1);
            if (IsExistFake(dt))
                return;
            // A pattern appointment needs RecurrenceInfo, which is set below to produce a single
            // occurrence on that day.
            Appointment app = new Appointment(AppointmentType.Pattern);
            if (m_useOneControl)
            {
                app.ResourceId = resourceId;
            }
            // Label 4 marks fakes; the tooltip and image handlers leave them out.
            app.LabelId = 4;
            app.Start = dt;
            app.End = dt;
            app.RecurrenceInfo.Start = dt;
            app.RecurrenceInfo.End = dt;
            app.RecurrenceInfo.Type = RecurrenceType.Daily;
            app.RecurrenceInfo.Periodicity = 1;
            app.RecurrenceInfo.Range = RecurrenceRange.OccurrenceCount;
            app.RecurrenceInfo.OccurrenceCount = 1;

            addAppointmentToStorage(app);
        }

        /// <summary>
        /// Sets the first occurrence date from the schedule's frequency and hands it to
        /// generateAppointments. A schedule that ended before the server's now, or starts after the
        /// visible month, adds nothing.
        /// </summary>
        private void addAppointmentsForSchedule(ISchedule iSchedule, int resourceId)
        {
            Logger.Instance.Write("Adding appointments for schedule " + iSchedule.Name + " of job " + iSchedule.Job.Name + " on server " + iSchedule.Job.Server.Name);

            // The server's current time is compared, not the local clock.
            if (iSchedule.ActiveEndDateTime < iSchedule.Job.Server.ServerDateTime || iSchedule.ActiveStartDateTime > MonthEnd) return;
            DateTime dtNextExecute = iSchedule.ActiveStartDateTime;
            switch (iSchedule.FrequencyType)
            {

                // FrequencyInterval is a bitmask of weekdays. Each set day gets its own walk,
                // starting on the first such weekday on or after the start. For example, with
                // Monday and Wednesday set and a start on a Tuesday, the Wednesday walk starts the
                // next day and the Monday walk six days later.
                case ScheduleFrequencyType.Weekly:
                    int fi = iSchedule.FrequencyInterval;
                    // A bit test, so any combination of days can be set at once.
                    if ((fi & (int)ScheduleFrequencyWeekly.Sundy) == (int)ScheduleFrequencyWeekly.Sundy)
                    {
                        dtNextExecute = SetFirstDayForWeekSchedules(iSchedule.ActiveStartDateTime, DayOfWeek.Sunday);
                        generateAppointments(iSchedule, dtNextExecute, resourceId);
                    }

                    if ((fi & (int)ScheduleFrequencyWeekly.Monday) == (int)ScheduleFrequencyWeekly.Monday)
                    {
                        dtNextExecute = SetFirstDayForWeekSchedules(iSchedule.ActiveStartDateTime, DayOfWeek.Monday);
                        generateAppointments(iSchedule, dtNextExecute, resourceId);
                    }

                    if ((fi & (int)ScheduleFrequencyWeekly.Tuesday) == (int)ScheduleFrequencyWeekly.Tuesday)
                    {
                        dtNextExecute = SetFirstDayForWeekSchedules(iSchedule.ActiveStartDateTime, DayOfWeek.Tuesday);
                        generateAppointments(iSchedule, dtNextExecute, resourceId);
                    }

                    if ((fi & (int)ScheduleFrequencyWeekly.Wednesday) == (int)ScheduleFrequencyWeekly.Wednesday)
                    {
                        dtNextExecute = SetFirstDayForWeekSchedules(iSchedule.ActiveStartDateTime, DayOfWeek.Wednesday);
                        generateAppointments(iSchedule, dtNextExecute, resourceId);
                    }

                    if ((fi & (int)ScheduleFrequencyWeekly.Thursday) == (int)ScheduleFrequencyWeekly.Thursday)
                    {
                        dtNextExecute = SetFirstDayForWeekSchedules(iSchedule.ActiveStartDateTime, DayOfWeek.Thursday);
                        generateAppointments(iSchedule, dtNextExecute, resourceId);
                    }

                    if ((fi & (int)ScheduleFrequencyWeekly.Friday) == (int)ScheduleFrequencyWeekly.Friday)
                    {
                        dtNextExecute = SetFirstDayForWeekSchedules(iSchedule.ActiveStartDateTime, DayOfWeek.Friday);
                        generateAppointments(iSchedule, dtNextExecute, resourceId);
                    }

                    if ((fi & (int)ScheduleFrequencyWeekly.Saturday) == (int)ScheduleFrequencyWeekly.Saturday)
                    {
                        dtNextExecute = SetFirstDayForWeekSchedules(iSchedule.ActiveStartDateTime, DayOfWeek.Saturday);
                        generateAppointments(iSchedule, dtNextExecute, resourceId);
                    }

                    break;

                // Daily schedules start walking from the schedule's start itself.
                case ScheduleFrequencyType.Daily:
                    generateAppointments(iSchedule, dtNextExecute, resourceId);
                    break;

                // The first date is moved to the configured day of the month, or to a later month
                // that has that day.
                case ScheduleFrequencyType.MonthlyDays:
                    dtNextExecute = GetNextCorrectMonthDay(dtNextExecute, iSchedule);
                    generateAppointments(iSchedule, dtNextExecute, resourceId);
                    break;

                // Values 1 to 7 pick a weekday (Sunday to Saturday); 8, 9 and 10 pick any day, a
                // weekday, or a weekend day, as the case comments say. Other values add nothing.
                case ScheduleFrequencyType.MonthlyRelative:
                    switch (iSchedule.FrequencyInterval)
                    {
                        case 1://Sunday
                            dtNextExecute = GetNthWeekDay(dtNextExecute, DayOfWeek.Sunday, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 2://Monday
                            dtNextExecute = GetNthWeekDay(dtNextExecute, DayOfWeek.Monday, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 3://Tuesday
                            dtNextExecute = GetNthWeekDay(dtNextExecute, DayOfWeek.Tuesday, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 4://Wednesday
                            dtNextExecute = GetNthWeekDay(dtNextExecute, DayOfWeek.Wednesday, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 5://Thursday
                            dtNextExecute = GetNthWeekDay(dtNextExecute, DayOfWeek.Thursday, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 6://Friday
                            dtNextExecute = GetNthWeekDay(dtNextExecute, DayOfWeek.Friday, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 7://Saturday
                            dtNextExecute = GetNthWeekDay(dtNextExecute, DayOfWeek.Saturday, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 8://Any Day
                            dtNextExecute = GetNthDay(dtNextExecute, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 9://Week days
                            dtNextExecute = GetNthWorkWeekDay(dtNextExecute, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;

                        case 10://Week end days
                            dtNextExecute = GetNthWeekEndDay(dtNextExecute, iSchedule);
                            generateAppointments(iSchedule, dtNextExecute, resourceId);
                            break;
                    }
                    break;

                // A once-only schedule has a single walk from its start.
                case ScheduleFrequencyType.Once:
                    generateAppointments(iSchedule, dtNextExecute, resourceId);
                    break;
            }
        }

        /// <summary>
        /// Returns the first date on or after the start that falls on the given weekday, moving up
        /// to six days and keeping the time of day. For example, a Thursday 08:00 start asked for
        /// Monday gives the next Monday 08:00.
        /// </summary>
        private DateTime SetFirstDayForWeekSchedules(DateTime dtStartDate, DayOfWeek WeekDay)
        {
            // Rebuilding from parts drops the milliseconds.
            DateTime dtReturnValue = new DateTime(dtStartDate.Year, dtStartDate.Month, dtStartDate.Day, dtStartDate.Hour, dtStartDate.Minute, dtStartDate.Second);
            while (dtReturnValue.DayOfWeek != WeekDay)
            {
                dtReturnValue = dtReturnValue.AddDays(1);
            }

            return dtReturnValue;
        }

        /// <summary>
        /// True when the time of day, in whole minutes, is a multiple of the Day view scale in
        /// whole minutes. For example, with a 15-minute scale, 10:30 gives 630 % 15 = 0 and is
        /// true, while 10:37 is false. Seconds are truncated away before the test.
        /// </summary>
        protected bool IsTimeAccordingToScale(TimeSpan tsTime)
        {
            return (int)tsTime.TotalMinutes % (int)(schedulerControl1.DayView.TimeScale.TotalMinutes) == 0;
        }

        /// <summary>
        /// Maps the relative week choice to 1 to 4, with 5 standing for Last. Any other value gives
        /// 0.
        /// </summary>
        private int GetIntegerWeekNumber(ScheduleFrequencyRelativeInterval sfriWeek)
        {
            
            switch (sfriWeek)
            {
                case ScheduleFrequencyRelativeInterval.First:
                    return 1;                    

                case ScheduleFrequencyRelativeInterval.Second:
                    return 2;                    

                case ScheduleFrequencyRelativeInterval.Third:
                    return 3;                    

                case ScheduleFrequencyRelativeInterval.Fourth:
                    return 4;                    

                case ScheduleFrequencyRelativeInterval.Last:
                    return 5;
                   
            }
            return 0;
        }

        /// <summary>
        /// Finds the Nth given weekday of dtFromDate's month, or the last one when the choice is
        /// Last, keeping the time of day. The Nth date is the first such weekday plus (N-1) weeks.
        /// For example, in a month starting on a Wednesday, the second Monday is day 6 + 7 = day
        /// 13.
        /// </summary>
        protected DateTime GetNthWeekDay(DateTime dtFromDate, DayOfWeek dowDayOfWeek, ISchedule iSchedule)
        {
            DateTime dtNth;
            int iWeek = GetIntegerWeekNumber(iSchedule.FrequencyRelativeInterval);
            // Last: start from the month's final day and step back to the weekday.
            if (iWeek == 5) //last in the Month
            {
                dtNth = dtFromDate.AddDays(DateTime.DaysInMonth(dtFromDate.Year, dtFromDate.Month) - dtFromDate.Day);
                while (dtNth.DayOfWeek != dowDayOfWeek)
                {
                    dtNth = dtNth.AddDays(-1);
                }
                return dtNth;
            }

            // Moves back to day 1 of the month.
            dtNth = dtFromDate.AddDays(-dtFromDate.Day + 1);
            while (dtNth.DayOfWeek != dowDayOfWeek)
            {
                dtNth = dtNth.AddDays(1);
            }
            if (iWeek != 1)
            {
                return dtNth.AddDays((iWeek - 1) * 7);
            }
            return dtNth;
        }

        /// <summary>
        /// Returns day N of dtFromDate's month (First = 1st, up to Fourth = 4th), or its last day
        /// for Last. The time of day is kept.
        /// </summary>
        private DateTime GetNthDay(DateTime dtFromDate, ISchedule iSchedule)
        {
            if (GetIntegerWeekNumber(iSchedule.FrequencyRelativeInterval) == 5)
            {
                return dtFromDate.AddDays(DateTime.DaysInMonth(dtFromDate.Year, dtFromDate.Month) - dtFromDate.Day);
            }

            // For example, from the 17th with Third, AddDays(-17 + 3) gives the 3rd.
            return dtFromDate.AddDays(-dtFromDate.Day + GetIntegerWeekNumber(iSchedule.FrequencyRelativeInterval));
        }

        /// <summary>
        /// Returns the Nth Monday-to-Friday date of the month, or the last one for Last, keeping
        /// the time of day. For example, in a month starting on a Saturday, the first weekday is
        /// Monday the 3rd.
        /// </summary>
        private DateTime GetNthWorkWeekDay(DateTime dtFromDate, ISchedule iSchedule)
        {
            DateTime dtNth;
            if (GetIntegerWeekNumber(iSchedule.FrequencyRelativeInterval) == 5)
            {
                dtNth = dtFromDate.AddDays(DateTime.DaysInMonth(dtFromDate.Year, dtFromDate.Month) - dtFromDate.Day);
                while (dtNth.DayOfWeek == DayOfWeek.Sunday || dtNth.DayOfWeek == DayOfWeek.Saturday)
                {
                    dtNth = dtNth.AddDays(-1);
                }
            }
            else
            {
                // Counting starts on day 1, which counts itself if it is a weekday.
                dtNth = dtFromDate.AddDays(-dtFromDate.Day + 1);
                int iCurrent = 0;
                // Saturday and Sunday are the only days left out.
                if (dtNth.DayOfWeek != DayOfWeek.Sunday && dtNth.DayOfWeek != DayOfWeek.Saturday)
                {
                    iCurrent++;
                }
                while (iCurrent != GetIntegerWeekNumber(iSchedule.FrequencyRelativeInterval))
                {
                    dtNth = dtNth.AddDays(1);
                    if (dtNth.DayOfWeek != DayOfWeek.Sunday && dtNth.DayOfWeek != DayOfWeek.Saturday)
                    {
                        iCurrent++;
                    }
                }
            }

            return dtNth;
        }

        /// <summary>
        /// Returns the Nth Saturday-or-Sunday date of the month, or the last one for Last, keeping
        /// the time of day. For example, in a month starting on a Wednesday, Saturday the 4th is
        /// first and Sunday the 5th is second.
        /// </summary>
        private DateTime GetNthWeekEndDay(DateTime dtFromDate, ISchedule iSchedule)
        {
            DateTime dtNth;

            if (GetIntegerWeekNumber(iSchedule.FrequencyRelativeInterval) == 5)
            {
                dtNth = dtFromDate.AddDays(DateTime.DaysInMonth(dtFromDate.Year, dtFromDate.Month) - dtFromDate.Day);
                while (dtNth.DayOfWeek != DayOfWeek.Sunday && dtNth.DayOfWeek != DayOfWeek.Saturday)
                {
                    dtNth = dtNth.AddDays(-1);
                }
            }
            else
            {
                // Counting starts on day 1, which counts itself if it falls on a weekend.
                dtNth = dtFromDate.AddDays(-dtFromDate.Day + 1);
                int iCurrent = 0;
                if (dtNth.DayOfWeek == DayOfWeek.Sunday || dtNth.DayOfWeek == DayOfWeek.Saturday)
                {
                    iCurrent++;
                }
                while (iCurrent != GetIntegerWeekNumber(iSchedule.FrequencyRelativeInterval))
                {
                    dtNth = dtNth.AddDays(1);
                    if (dtNth.DayOfWeek == DayOfWeek.Sunday || dtNth.DayOfWeek == DayOfWeek.Saturday)
                    {
                        iCurrent++;
                    }
                }
            }

            return dtNth;
        }

        /// <summary>
        /// Moves to the configured day of the month (FrequencyInterval) and keeps the time of day.
        /// If the current month is too short, it goes to day 1 and steps ahead by the recurrence
        /// factor until a month is long enough. For example, day 31 asked in a 30-day month, with a
        /// factor of 1, lands on the 31st of the next month that has one.
        /// </summary>
        protected DateTime GetNextCorrectMonthDay(DateTime dtThisExecute, ISchedule iSchedule)
        {
            DateTime dtReturn = new DateTime(dtThisExecute.Year, dtThisExecute.Month, dtThisExecute.Day, dtThisExecute.Hour, dtThisExecute.Minute, dtThisExecute.Second);
            // The month is long enough, so the day can be set directly.
            if (DateTime.DaysInMonth(dtReturn.Year, dtReturn.Month) >= iSchedule.FrequencyInterval)
            {
                dtReturn = new DateTime(dtReturn.Year, dtReturn.Month, iSchedule.FrequencyInterval, dtReturn.Hour, dtReturn.Minute, dtReturn.Second);
            }
            else
            {
                // Going to day 1 first keeps AddMonths from clamping the day while stepping
                // through months.
                dtReturn = dtReturn.AddDays(-dtReturn.Day + 1);
                while (DateTime.DaysInMonth(dtReturn.Year, dtReturn.Month) < iSchedule.FrequencyInterval)
                {
                    dtReturn = getNextMonthForMontlyRelative(dtReturn, iSchedule);
                }
                dtReturn = dtReturn.AddDays(iSchedule.FrequencyInterval - 1);
            }
            return dtReturn;
        }

        #region Private fields
        /// <summary>
        /// One entry per loaded server, each paired with a resource in schedulerStorage1. It also
        /// holds the column edges that the paint handlers record.
        /// </summary>
        protected ServerStorageCollection m_serversStorage;
        /// <summary>
        /// Static, so it is shared by every instance of this control. It is set on drop and read on
        /// the next timer tick.
        /// </summary>
        protected static Appointment m_draggedAppointment;
        /// <summary>
        /// When true, off-grid items go to service appointments, and outside the Day view every
        /// item does.
        /// </summary>
        protected bool m_addAppointmentWithZoom;
        /// <summary>
        /// When true, fixAppointment marks long items as all-day instead of clipping them.
        /// </summary>
        protected bool m_putAllDayAppointmentsToTheTopOfControl;
        /// <summary>
        /// One-shot timer that defers the schedule move until after the drop event.
        /// </summary>
        protected System.Windows.Forms.Timer m_draggingTimer = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer m_setCaptionForServerTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Default one-control mode: all servers share one scheduler, told apart by ResourceId.
        /// </summary>
        protected bool m_useOneControl = true;
        /// <summary>
        /// Controls both the offset text in resource captions and the custom separator painting.
        /// </summary>
        protected bool m_showServerTime = true;
        /// <summary>
        /// While true, raiseCalendarEvent raises nothing.
        /// </summary>
        protected bool m_bBlockSchedulerRefreshing = false;
        protected bool m_NewJob;
        /// <summary>
        /// When true, runs and occurrences of the same job or schedule are merged into one series
        /// appointment.
        /// </summary>
        protected bool m_addSeries = true;
        #endregion Private fields


        /// <summary>
        /// Start of what is shown. In the Day view it is the visible date combined with the visible
        /// time window's start; in other views it is the visible interval's start. For example, a
        /// visible day with VisibleTime starting at 08:00 gives that day at 08:00:00.
        /// </summary>
        public DateTime Start
        {
            get
            {
                // Only the Day view has a visible time window within the day.
                if (schedulerControl1.ActiveViewType == SchedulerViewType.Day)
                {
                    DateTime dtStart = schedulerControl1.ActiveView.GetVisibleIntervals().Start;
                    return new DateTime(dtStart.Year,
                        schedulerControl1.ActiveView.GetVisibleIntervals().Start.Month,
                        schedulerControl1.ActiveView.GetVisibleIntervals().Start.Day,
                        schedulerControl1.DayView.VisibleTime.Start.Hours,
                        schedulerControl1.DayView.VisibleTime.Start.Minutes,
                        schedulerControl1.DayView.VisibleTime.Start.Seconds);
                }
                return schedulerControl1.ActiveView.GetVisibleIntervals().Start;
            }
        }

        /// <summary>
        /// First moment of the month that contains the visible start, as computed by
        /// MiscUtils.MonthStart.
        /// </summary>
        public DateTime MonthStart
        {
            get
            {
                return MiscUtils.MonthStart(schedulerControl1.ActiveView.GetVisibleIntervals().Start);
            }
        }
        /// <summary>
        /// End of the month that contains the visible start. generateAppointments walks occurrences
        /// up to this point.
        /// </summary>
        public DateTime MonthEnd
        {
            get
            {
                return MiscUtils.MonthEnd(schedulerControl1.ActiveView.GetVisibleIntervals().Start);
            }
        }

        /// <summary>
        /// False only at the one-hour scale, where the view already shows whole hours.
        /// </summary>
        public bool ZoomToFullDayEnabled
        {
            get
            {
                return schedulerControl1.DayView.TimeScale != m_tsHour;
            }
        }

        public bool ZoomInEnabled
        {
            get
            {
                return schedulerControl1.DayView.TimeScale != m_tsMinute;
            }
        }

        /// <summary>
        /// The hour scale is treated as the coarsest step, so this has the same condition as
        /// ZoomToFullDayEnabled.
        /// </summary>
        public bool ZoomOutEnabled
        {
            get
            {
                return schedulerControl1.DayView.TimeScale != m_tsHour;
            }
        }

        /// <summary>
        /// Day view only: true while the last visible row ends before the last second of the
        /// visible period, or when no rows are laid out yet. Other views give false.
        /// </summary>
        public bool PageDownEnabled
        {
            get
            {
                DayViewInfo dvi = schedulerControl1.ActiveView.ViewInfo as DayViewInfo;
                if (dvi != null)
                {
                    DayViewRowCollection dvrc = dvi.VisibleRows;
                    if (dvrc.Count == 0)
                    {
                        return true;
                    }
                    DayViewRow dvrLastTime = dvrc[dvrc.Count - 1];
                    return dvrLastTime.Interval.End < End.AddSeconds(-1).TimeOfDay;
                }
                return false;
            }
        }

        /// <summary>
        /// True while the top visible row is later than the visible period's start time of day,
        /// meaning there is room to scroll up.
        /// </summary>
        public bool PageUpEnabled
        {
            get
            {
                return schedulerControl1.DayView.TopRowTime > schedulerControl1.ActiveView.GetVisibleIntervals().Start.TimeOfDay;
            }
        }

        /// <summary>
        /// Reads the Day view's interval even when another view is active. It is true when that
        /// interval does not start exactly at today's midnight.
        /// </summary>
        public bool GoToTodayEnabled
        {
            get
            {
                return schedulerControl1.DayView.GetVisibleIntervals().Start != DateTime.Today;
            }
        }

        /// <summary>
        /// Switches between one shared scheduler with a column per server and a plain ungrouped
        /// scheduler. Each true assignment subscribes createJob_Click once more, and each false one
        /// removes one subscription.
        /// </summary>
        public bool UseOneControl
        {
            get
            {
                return m_useOneControl;
            }
            set
            {
                m_useOneControl = value;
                if (m_useOneControl)
                {
                    createNewJobToolStripMenuItem.ItemClick += new ItemClickEventHandler(createJob_Click);
                    schedulerControl1.GroupType = SchedulerGroupType.Resource;
                }
                else
                {
                    createNewJobToolStripMenuItem.ItemClick -= new ItemClickEventHandler(createJob_Click);
                    schedulerControl1.GroupType = SchedulerGroupType.None;
                }
            }
        }

        /// <summary>
        /// Raises JobAdding for the New Job item. The server and the clicked cell interval come
        /// from the container that PreparePopupMenu stored in the item's Tag. Without a container,
        /// the item caption is sent as the server name. Nothing happens when no handler is
        /// attached.
        /// </summary>
        void createJob_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (this.JobAdding != null)
            {
                AppEventArgs args = new AppEventArgs();
                BarItem item = e.Item;
                // PreparePopupMenu enables the item only when the container has both an interval
                // and a known server, so the lookup below finds a storage entry.
                CreateJobContainer createJobContainer = item.Tag as CreateJobContainer;
                if (createJobContainer != null)
                {
                    args.ServerName = m_serversStorage[createJobContainer.Resouce].Server.Name;
                    args.App = createJobContainer.Appointment;
                }
                else
                {
                    // A fallback for items whose caption is a server name.
                    args.ServerName = item.Caption;
                }
                this.JobAdding(this, args);
            }
        }

        public event AppEventHandler JobAdding;

        public event AppEventHandler JobDeleting;

        public event AppEventHandler JobChanging;

        public event AppEventHandler ScheduleChanging;

        public event AppEventHandler ScheduleDeleting;

        public event CalendarEventHandler VisibleAreaChanged;

        public event EventHandler DateChanged;

        public event EventHandler RefreshPressed;

        public event ProgressEventHandler Progress;

        public event AppEventHandler JobStarting;

        public event AppEventHandler JobStopping;

        public event JobActionEventHandler JobMoved;

        public event EventHandler StopReading;

        public event JMShowMenu ShowMenu;

        /// <summary>
        /// A handler returning true stops JobChanging from being raised for that edit request.
        /// </summary>
        public event IsShowCustomDialog ShowCustomDialog;

        /// <summary>
        /// Handlers may change the tooltip title and text through the ref parameters.
        /// </summary>
        public event ShowToolTip ShowCustomToolTip;

        /// <summary>
        /// Applies the look and feel to the scheduler only; other child controls keep theirs.
        /// </summary>
        public override DevExpress.LookAndFeel.UserLookAndFeel Style
        {
            set
            {
                BaseCtrlDevExp.SetStyle(schedulerControl1.LookAndFeel, value);
            }
        }

        /// <summary>
        /// Replaces the scheduler's built-in edit form. The host's custom dialog, if any, is shown
        /// first and may cancel. Otherwise JobChanging is raised with the appointment. Appointments
        /// without a job, such as service or fake ones, skip the dialog but still raise
        /// JobChanging.
        /// </summary>
        private void schedulerControl1_EditAppointmentFormShowing(object sender, DevExpress.XtraScheduler.AppointmentFormEventArgs e)
        {
            // Handled keeps the scheduler from opening its own form, whatever happens below.
            e.Handled = true;
            bool isCancel = false;
            if (ShowCustomDialog != null)
            {
                IJob job = getJobByAppointment(e.Appointment);
                if (job != null)
                {
                    isCancel = ShowCustomDialog(this, new JobEventArgs(job.Server.Name, job.Name, job.ID));
                }
            }
            if (JobChanging != null && !isCancel)
            {
                AppEventArgs args = new AppEventArgs();
                args.App = e.Appointment;
                JobChanging(this, args);
            }
        }

        /// <summary>
        /// Rebuilds the custom menu for each right-click. New Job shows only with nothing
        /// selected, the other job items only with an appointment selected. Schedule items show
        /// only for a selected run, that is, one whose container has no schedule. Navigation items show only in the Day view. The scheduler's own menu is
        /// then emptied, so only popupMenuDevX123 appears.
        /// </summary>
        protected virtual void schedulerControl1_PreparePopupMenu(object sender, PreparePopupMenuEventArgs e)
        {
            // Links are rebuilt on every open, so visibility set on a previous open does not carry
            // over through stale links.
            CreateDefaultMenu();
            // getCreateJobContainerByPoint returns a container in every case, so the fallback
            // below is not reached.
            createNewJobToolStripMenuItem.Tag = getCreateJobContainerByPoint(Control.MousePosition);
            if (createNewJobToolStripMenuItem.Tag  == null)
            {
                createNewJobToolStripMenuItem.Tag = new CreateJobContainer(this.schedulerControl1.SelectedResource, null);
            }
            createNewJobToolStripMenuItem.Visibility = (schedulerControl1.SelectedAppointments.Count == 0 ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never);
            editJobToolStripMenuItem.Visibility = (schedulerControl1.SelectedAppointments.Count > 0 ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never);
            deleteJobToolStripMenuItem.Visibility = editJobToolStripMenuItem.Visibility;
            startJobToolStripMenuItem.Visibility = editJobToolStripMenuItem.Visibility;
            stopJobToolStripMenuItem.Visibility = editJobToolStripMenuItem.Visibility;
            // Both are enabled first; the job check below turns one of them off.
            stopJobToolStripMenuItem.Enabled = true;
            startJobToolStripMenuItem.Enabled = true;
            if (schedulerControl1.SelectedAppointments.Count == 0)
            {
                editScheduleToolStripMenuItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
            else
            {
                // A schedule occurrence has a Schedule in its container, and a run has none.
                AppointmentContainer ss = schedulerControl1.SelectedAppointments[0].CustomFields["Tag"] as AppointmentContainer;
                if (ss != null && ss.Schedule != null)
                {
                    editScheduleToolStripMenuItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                else
                {
                    editScheduleToolStripMenuItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }

                //Stop Job
                IJob job = getJobByAppointment(schedulerControl1.SelectedAppointments[0]);
                if (job != null)
                {
                    // A running job can only be stopped, and an idle one only started.
                    stopJobToolStripMenuItem.Enabled = job.IsExecution;
                    startJobToolStripMenuItem.Enabled = !stopJobToolStripMenuItem.Enabled;
                }
            }
            deleteScheduleToolStripMenuItem.Visibility = editScheduleToolStripMenuItem.Visibility;
            zoomInToolStripMenuItem.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            zoomOutToolStripMenuItem.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            zoomToFullDayToolStripMenuItem.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            pageDownToolStripMenuItem.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            pageUpToolStripMenuItem.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            goToTodayToolStripMenuItem.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            toolStripSeparator1.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            toolStripSeparator3.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;
            toolStripSeparator4.Visibility = schedulerControl1.ActiveViewType == SchedulerViewType.Day ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

            // Uses the container stored above.
            CreateJobContainer createJobContainer = createNewJobToolStripMenuItem.Tag as CreateJobContainer;
            if (createJobContainer != null)
            {
                ServerStorage ss = m_serversStorage[createJobContainer.Resouce];

                // New Job needs a clicked cell and a loaded server under the cursor.
                createNewJobToolStripMenuItem.Enabled = (createJobContainer.Appointment != null && ss != null && ss.Server != null);
            }
            else
            {
                createNewJobToolStripMenuItem.Enabled = false;
            }

            //Enable/Disable some Operation for "DayView"
            if (schedulerControl1.ActiveViewType == SchedulerViewType.Day)
            {
                // Enabled states are refreshed only in the Day view, where these items are
                // visible.
                goToTodayToolStripMenuItem.Enabled = GoToTodayEnabled;
                zoomInToolStripMenuItem.Enabled = ZoomInEnabled;
                zoomOutToolStripMenuItem.Enabled = ZoomOutEnabled;
                zoomToFullDayToolStripMenuItem.Enabled = ZoomToFullDayEnabled;
                pageDownToolStripMenuItem.Enabled = PageDownEnabled;
                pageUpToolStripMenuItem.Enabled = PageUpEnabled;
            }

            // The host can change the menu through the IMenu wrapper before it is shown.
            OnShowMenu();
            e.Menu.Items.Clear();
        }

        /// <summary>
        /// Virtual, so derived controls can build a different item set. PreparePopupMenu calls it
        /// first each time.
        /// </summary>
        protected virtual void CreateDefaultMenu()
        {
             contextMenuStrip1.ItemLinks.Clear();
             contextMenuStrip1.ItemLinks.AddRange(new BarItem[] { this.createNewJobToolStripMenuItem, this.editScheduleToolStripMenuItem, this.deleteScheduleToolStripMenuItem, 
                this.editJobToolStripMenuItem, this.deleteJobToolStripMenuItem, this.startJobToolStripMenuItem, this.stopJobToolStripMenuItem,  this.goToTodayToolStripMenuItem, 
                this.zoomInToolStripMenuItem, this.zoomOutToolStripMenuItem, this.zoomToFullDayToolStripMenuItem, this.pageUpToolStripMenuItem, this.pageDownToolStripMenuItem });
        }

        /// <summary>
        /// Raises ShowMenu for the host. With a selection, the arguments name the selected
        /// appointment's job. Without one, they name the selected resource's server, with an empty
        /// job name and ID. Nothing is raised when the selected appointment has no job or the
        /// resource has no server.
        /// </summary>
        protected virtual void OnShowMenu()
        {
            if (ShowMenu != null)
            {
                if (schedulerControl1.SelectedAppointments.Count != 0)
                {
                    IJob job = getJobByAppointment(schedulerControl1.SelectedAppointments[0]);
                    if (job != null)
                    {
                        IJobEventArgs arg =  new JobEventArgs(job.Server.Name, job.Name, job.ID);
                        ShowMenu(this, arg, CreateIMenu(arg));
                    }
                }
                else
                {                  
                    // The selected resource is the column the user last clicked in.
                    ServerStorage ss = m_serversStorage[schedulerControl1.SelectedResource];
                    if (ss != null && ss.Server != null)
                    {
                        IJobEventArgs arg = new JobEventArgs(ss.Server.Name, "", "");
                        ShowMenu(this, arg, CreateIMenu(arg));
                    }
                }
            }
        }

        /// <summary>
        /// Wraps contextMenuStrip1 and the event arguments in an IMenu and registers each item's
        /// key before handing it out.
        /// </summary>
        protected virtual IMenu CreateIMenu(IJobEventArgs arg)
        {
            JMMenu.Menu mnu = new JMMenu.Menu(contextMenuStrip1, arg);
            SetKeys(mnu);
            return mnu;
        }

        /// <summary>
        /// Gives each bar item its KeyCalenItem key on the wrapper, separators included.
        /// </summary>
        protected virtual void SetKeys(JMMenu.Menu mnu)
        { 
            mnu.SetKey(createNewJobToolStripMenuItem, KeyCalenItem.New);
            mnu.SetKey(editScheduleToolStripMenuItem, KeyCalenItem.EditSched);
            mnu.SetKey(deleteScheduleToolStripMenuItem, KeyCalenItem.DeleteSched);
            mnu.SetKey(editJobToolStripMenuItem, KeyCalenItem.EditJob);
            mnu.SetKey(deleteJobToolStripMenuItem, KeyCalenItem.DeleteJob);
            mnu.SetKey(toolStripSeparator1, KeyCalenItem.Separ1);
            mnu.SetKey(startJobToolStripMenuItem, KeyCalenItem.Start);
            mnu.SetKey(stopJobToolStripMenuItem, KeyCalenItem.Stop);
            mnu.SetKey(toolStripSeparator2, KeyCalenItem.Separ2);
            mnu.SetKey(goToTodayToolStripMenuItem, KeyCalenItem.ToToday);
            mnu.SetKey(toolStripSeparator3, KeyCalenItem.Separ3);
            mnu.SetKey(zoomInToolStripMenuItem, KeyCalenItem.ZoomIn);
            mnu.SetKey(zoomOutToolStripMenuItem, KeyCalenItem.ZoomOut);
            mnu.SetKey(zoomToFullDayToolStripMenuItem, KeyCalenItem.ZoomToFullDay);
            mnu.SetKey(toolStripSeparator4, KeyCalenItem.Separ4);
            mnu.SetKey(pageUpToolStripMenuItem, KeyCalenItem.PageUp);
            mnu.SetKey(pageDownToolStripMenuItem, KeyCalenItem.PageDown);
        }

        #region Menu events Click for iro iro Menu controls
        /// <summary>
        /// Raises JobDeleting for the first selected appointment. Nothing is deleted here.
        /// </summary>
        private void smiDelete_Click(object sender, EventArgs e)
        {
            if (JobDeleting != null && schedulerControl1.SelectedAppointments.Count != 0)
            {
                AppEventArgs args = new AppEventArgs();
                args.App = schedulerControl1.SelectedAppointments[0];
                JobDeleting(this, args);
            }
        }

        private void smiMoveUp_Click(object sender, EventArgs e)
        {
            PageUp();
        }

        private void smiMoveDown_Click(object sender, EventArgs e)
        {
            PageDown();
        }

        /// <summary>
        /// In one-control mode it zooms out. Otherwise it scrolls up by one slot.
        /// </summary>
        private void smiZoomOut_Click(object sender, EventArgs e)
        {
            if (m_useOneControl)
            {
                ZoomOut();
            }
            else
            {
                try
                {
                    // Any exception from moving the top row is ignored.
                    schedulerControl1.DayView.TopRowTime -= schedulerControl1.DayView.TimeScale;
                }
                catch
                {
                }
            }
        }

        private void smiZoomFull_Click(object sender, EventArgs e)
        {
            ZoomFullDay();
        }

        private void smiZoomIn_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        /// <summary>
        /// Rebuilds the server list each time the menu opens, one item per loaded server, each
        /// wired to smiServer_Click.
        /// </summary>
        private void m_spmNewJobMenu_BeforePopup(object sender, EventArgs e)
        {
            m_spmNewJobMenu.Items.Clear();
            SchedulerMenuItem smiServer;
            foreach (ServerStorage info in m_serversStorage)
            {
                smiServer = new SchedulerMenuItem(info.Server.Name);
                m_spmNewJobMenu.Items.Add(smiServer);
                smiServer.Click += new EventHandler(smiServer_Click);
            }
        }

        /// <summary>
        /// Raises JobAdding with the server name of the clicked item. The items built in
        /// m_spmNewJobMenu_BeforePopup have no Tag, so their caption, which is the server name, is
        /// sent.
        /// </summary>
        private void smiServer_Click(object sender, EventArgs e)
        {
            if (JobAdding != null)
            {
                AppEventArgs args = new AppEventArgs();
                SchedulerMenuItem item = sender as SchedulerMenuItem;
                // A Tag, when present, is a resource that is mapped back to its server.
                if (item.Tag != null)
                {
                    args.ServerName = m_serversStorage[item.Tag as DevExpress.XtraScheduler.Resource].Server.Name;
                }
                else
                {
                    args.ServerName = item.Caption;
                }
                JobAdding(this, args);
            }
        }
        #endregion Menu events Click for iro iro Menu controls

        private void schedulerControl1_VisibleIntervalChanged(object sender, EventArgs e)
        {
            raiseCalendarEvent();
        }

        /// <summary>
        /// Picks the icon for each appointment by label. Label 1 uses image 0, label 2 uses image
        /// 1, and label 3 uses image 2. Labels 0 and 6 use image 3, 4 or 5 for an Indeterminate,
        /// Checked or Unchecked container state. Other labels, such as fakes, get no icon.
        /// </summary>
        private void schedulerControl1_InitAppointmentImages(object sender, AppointmentImagesEventArgs e)
        {
            if (e == null) return;

            //Clear App Images
            int iRed = 0;
            int iGreen = 1;
            int iYellow = 2;
            int iBlack = 3;

            // Clearing first drops the scheduler's default images before the chosen one is added.
            e.ImageInfoList.Clear();
            e.ImageInfoList.Images = this.imageCollection1;
            if (e.Appointment.LabelId == 1)
            {
                addImageByIndex(e.ImageInfoList, iRed);
            }
            else if (e.Appointment.LabelId == 2)
            {
                addImageByIndex(e.ImageInfoList, iGreen);
            }
            else if (e.Appointment.LabelId == 3)
            {
                addImageByIndex(e.ImageInfoList, iYellow);
            }
            else if (e.Appointment.LabelId == 6 || e.Appointment.LabelId == 0)
            {
                AppointmentContainer ss = e.Appointment.CustomFields["Tag"] as AppointmentContainer;
                if (ss == null)
                {
                    return;
                }
                // For a series of runs the state is Checked when every run succeeded and Unchecked
                // after any failure (see addToSeries).
                iBlack = ss.State == CheckState.Indeterminate ? 3 : ss.State == CheckState.Checked ? 4 : 5;
                addImageByIndex(e.ImageInfoList, iBlack);
            }
        }

        /// <summary>
        /// Fills the tooltip for job appointments only. These are labels 0 (schedule), 1
        /// (successful run), 2 (failed run) and 6 (series). Runs get their result text appended,
        /// and the host may change the title and text. Service and fake appointments keep the
        /// default tooltip.
        /// </summary>
        private void toolTipController1_BeforeShow(object sender, DevExpress.Utils.ToolTipControllerShowEventArgs e)
        {
            Appointment app = null;
            if (!(e.SelectedObject is AppointmentViewInfo))
            {
                return;
            }
            app = (e.SelectedObject as AppointmentViewInfo).Appointment;

            // Labels 3 and 4 are left out here.
            if (app.LabelId == 0 || app.LabelId == 1 || app.LabelId == 2 || app.LabelId == 6)
            {
                string text = Resources.Resource.strJobName + app.Subject;

                string description = app.Description;
                if (app.LabelId == 1)
                {
                    description += Resources.Resource.strResSuc;
                }
                else if (app.LabelId == 2)
                {
                    description += Resources.Resource.strResFail;
                }
                // The host sees the text after the result line is added and can replace both
                // parts.
                if (ShowCustomToolTip != null)
                {
                    IJob job = getJobByAppointment(app);
                    if (job != null)
                    {
                        ShowCustomToolTip(this, ref description, ref text, new JobEventArgs(job));
                    }
                }
                e.Title = text;
                e.ToolTip = description;
            }
        }

        /// <summary>
        /// Allows dragging only with the left button and only for schedule occurrences, because
        /// runs have no Schedule. Schedules of type AutoStart or OnIdle cannot be dragged. The
        /// designer sets drag to Custom so that this handler decides.
        /// </summary>
        private void schedulerControl1_AllowAppointmentDrag(object sender, AppointmentOperationEventArgs e)
        {
            if (Control.MouseButtons != MouseButtons.Left)
            {
                e.Allow = false;
                return;
            }
            // Service and fake appointments have no container and are refused here.
            AppointmentContainer ss = e.Appointment.CustomFields["Tag"] as AppointmentContainer;
            if (ss == null || ss.Schedule == null)
            {
                e.Allow = false;
                return;
            }
            // These two types have no fixed time on the grid.
            e.Allow = ss.Schedule.FrequencyType != ScheduleFrequencyType.AutoStart && ss.Schedule.FrequencyType != ScheduleFrequencyType.OnIdle;
        }

        /// <summary>
        /// Resizing is refused for every appointment.
        /// </summary>
        private void schedulerControl1_AllowAppointmentResize(object sender, AppointmentOperationEventArgs e)
        {
            e.Allow = false;
        }

        /// <summary>
        /// Keeps the dropped appointment and a copy of it, then starts the one-shot timer. The
        /// schedule change runs on the next tick, after the drop event has finished.
        /// </summary>
        private void schedulerControl1_DragDrop(object sender, DragEventArgs e)
        {
            m_draggedAppointment = (e.Data.GetData(typeof(SchedulerDragData)) as SchedulerDragData).PrimaryAppointment;
            m_oldAppointment = getCloneAppointment(m_draggedAppointment);
            // Work done on the tick can show message boxes and reload, which would otherwise
            // happen inside the drop event.
            m_draggingTimer.Start();
        }
        #region Coloring Dragged Task
        /// <summary>
        /// Refreshes the target server's time and reports whether the appointment starts after it.
        /// </summary>
        protected bool checkAppointmentForFutureExecution(IServer targetServer, Appointment app)
        {
            targetServer.RefreshServerDateTime();
            return (app.Start > targetServer.ServerDateTime);
        }

        /// <summary>
        /// Time shift for a dragged occurrence. The dropped time of day is placed on the schedule's
        /// start date, and the schedule's start is subtracted. For example, a start at 08:00 and a
        /// drop at 14:30 give +6:30. The dropped date is ignored, so only the time of day moves.
        /// Null arguments give zero.
        /// </summary>
        protected TimeSpan calcDraggedTimeSpan(Appointment draggedAppointment, ISchedule schedule)
        {
            if (draggedAppointment == null || schedule == null)
            {
                return TimeSpan.Zero;
            }
            DateTime dt = schedule.ActiveStartDateTime;
            // The year, month and day are the schedule's; only the hour, minute and second come
            // from the drop.
            DateTime dtDropped = new DateTime(dt.Year, schedule.ActiveStartDateTime.Month,
                schedule.ActiveStartDateTime.Day, draggedAppointment.Start.Hour, draggedAppointment.Start.Minute, draggedAppointment.Start.Second);
            // A drop earlier in the day gives a negative span.
            return new TimeSpan(dtDropped.Ticks - schedule.ActiveStartDateTime.Ticks);
        }


        /// <summary>
        /// Applies a drop. It warns if the new time is already past on the target server and cuts
        /// the dropped end to the view. It then shifts a copy of the schedule by the time offset.
        /// The copy is moved within the same job on the same server, or through MoveSchedule to
        /// another server. Finally RefreshPressed is raised. A user error is shown as a warning,
        /// followed by a refresh. Any other failure goes to handleException, which restores the
        /// appointment.
        /// </summary>
        protected virtual void m_draggingTimer_Tick(object sender, EventArgs e)
        {

            try
            {
                m_draggingTimer.Stop();
                IServer oldServer = (m_oldAppointment.Tag as AppointmentContainer).Schedule.Job.Server;
                IServer draggedServer = m_serversStorage.GetStorageByResurceId((int)m_draggedAppointment.ResourceId).Server;

                // check for future executions on destination server
                if (!checkAppointmentForFutureExecution(draggedServer, m_draggedAppointment))
                {
                    // This only informs the user; the move still goes ahead.
                    MiscUtils.MessageInform(Resources.Resource.strJobWillHide, ParentForm);
                }

                // The dropped item cannot extend past the visible period's last instant.
                if (m_draggedAppointment.End > this.End)
                {
                    m_draggedAppointment.End = this.End;
                }
                ISchedule schedule = (m_draggedAppointment.Tag as AppointmentContainer).Schedule;
                // A copy is changed so the original schedule stays intact if the move fails.
                ISchedule clone_schedule = schedule.Clone();
                TimeSpan draggedTimeSpan = calcDraggedTimeSpan(m_draggedAppointment, clone_schedule);
                // Shifting by seconds carries the time offset across to the start date and time.
                clone_schedule.ActiveStartDateTime = clone_schedule.ActiveStartDateTime.AddSeconds(draggedTimeSpan.TotalSeconds);
                try
                {
                    // Adding past the last representable DateTime throws; the catch keeps the date
                    // and sets 23:59:59.
                    clone_schedule.ActiveEndDateTime = clone_schedule.ActiveEndDateTime.AddSeconds(draggedTimeSpan.TotalSeconds);
                }
                catch 
                {
                    //if ActiveEndDateTime is 12-31-9999
                    clone_schedule.ActiveEndDateTime = new DateTime(clone_schedule.ActiveEndDateTime.Year, clone_schedule.ActiveEndDateTime.Month, clone_schedule.ActiveEndDateTime.Day, 23, 59, 59);
                }

                // Compares object references to tell whether the drop stayed in the same server
                // column.
                if (draggedServer == oldServer)
                {
                    schedule.Job.MoveShedule(clone_schedule);
                }
                else
                {
                    // The Location shows the server name, so it is updated before the cross-server
                    // move.
                    m_draggedAppointment.Location = draggedServer.Name;
                    MoveSchedule(draggedServer, clone_schedule);
                }
                // The host reloads so the moved schedule's occurrences are computed again.
                onRefreshPressed();
            }
            catch (JMException jmExc)
            {
                // A user error keeps the move from applying, and the data is reloaded instead of
                // the appointment being restored.
                if (jmExc.JMResult == JMResult.UserError)
                {
                    MiscUtils.MessageWarning(jmExc.Message, ParentForm);
                    onRefreshPressed();
                }
                else
                {
                    handleException(jmExc);
                }
            }
            catch (Exception exc)
            {
                // Any non-JMException failure also restores the appointment from the copy.
                handleException(exc);
            }
        }

        /// <summary>
        /// Virtual so a derived control can change how a cross-server move is done. By default it
        /// asks the dragged schedule's job to move the new schedule to the target server.
        /// </summary>
        protected virtual void MoveSchedule(IServer targetServer, ISchedule newSchedule)
        {
            IJob sourceJob = (m_draggedAppointment.Tag as AppointmentContainer).Schedule.Job;
            sourceJob.MoveShedule(targetServer, newSchedule);
        }

        #endregion
        #region Coloring


        /// <summary>
        /// Finds the job an appointment belongs to. Schedule items use the schedule's job. Runs
        /// look up the job by name on the run's server. Null is returned for a null appointment or
        /// one without a container, such as service and fake items.
        /// </summary>
        private IJob getJobByAppointment(Appointment app)
        {
            if (app == null)
                return null;
            AppointmentContainer ss = app.CustomFields["Tag"] as AppointmentContainer;
            if (ss == null)
            {
                return null;
            }
            if (ss.Schedule == null)
            {
                // Returns null when the server no longer has a job of that name.
                return ss.JobExecute.Owner.Server.Jobs[ss.JobExecute.Owner.JobName];
            }
            return ss.Schedule.Job;
        }
        #endregion
        #region Navigator
        /// <summary>
        /// Left and Right move the start by one day and raise DateChanged. Refresh raises
        /// RefreshPressed. Bottom and Top scroll the Day view by one slot.
        /// </summary>
        private void navigator1_Click(object sender, Navigator.ClickArgs args)
        {
            switch (args.ButtonType)
            {
                case Navigator.Buttons.Left:
                    schedulerControl1.Start = schedulerControl1.Start.AddDays(-1d);
                    if (DateChanged != null)
                    {
                        DateChanged(this, EventArgs.Empty);
                    }
                    break;
                case Navigator.Buttons.Right:
                    schedulerControl1.Start = schedulerControl1.Start.AddDays(1d);
                    if (DateChanged != null)
                    {
                        DateChanged(this, EventArgs.Empty);
                    }
                    break;
                case Navigator.Buttons.Refresh:
                    onRefreshPressed();
                    break;
                case Navigator.Buttons.Bottom:
                    // Scrolls down by the current slot length, so in minute zoom it moves one
                    // minute.
                    schedulerControl1.DayView.TopRowTime += schedulerControl1.DayView.TimeScale;
                    break;
                case Navigator.Buttons.Top:
                    // Any exception from scrolling up is ignored.
                    try
                    {
                        schedulerControl1.DayView.TopRowTime -= schedulerControl1.DayView.TimeScale;
                    }
                    catch
                    {
                    }
                    break;
            }
        }

        #endregion Navigator

        #region Zoomer
        /// <summary>
        /// Every button value other than Out zooms in.
        /// </summary>
        private void zoomer1_Click(object sender, Zoomer.ClickArgs args)
        {
            if (args.ButtonType == Zoomer.Direction.Out)
            {
                ZoomOut();
            }
            else
            {
                ZoomIn();
            }
        }


        #endregion Zoomer
        #region Server Storages
        /// <summary>
        /// Enables the navigator only while at least one server is loaded. The zoomer is shown only
        /// while the navigator is both enabled and visible, so in non-Day modes, where the
        /// navigator is hidden, the zoomer stays hidden.
        /// </summary>
        private void m_serversStorage_CollectionChanged(object sender, EventArgs e)
        {
            navigator1.Enabled = m_serversStorage.Count != 0;
            // Ties the zoomer to the navigator's state rather than to the mode directly.
            zoomer1.Visible = (navigator1.Enabled && navigator1.Visible);
        }
        #endregion Server Storages

        private void schedulerControl1_CustomDrawDayHeader(object sender, CustomDrawObjectEventArgs e)
        {
        }

        private void editJobToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (schedulerControl1.SelectedAppointments.Count == 0 ||
                JobChanging == null) return;
            AppEventArgs args = new AppEventArgs();
            args.App = schedulerControl1.SelectedAppointments[0];
            JobChanging(this, args);
        }

        private void editScheduleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (schedulerControl1.SelectedAppointments.Count == 0 ||
            ScheduleChanging == null) return;
            AppEventArgs args = new AppEventArgs();
            args.App = schedulerControl1.SelectedAppointments[0];
            ScheduleChanging(this, args);
        }

        private void goToTodayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            schedulerControl1.Start = DateTime.Today;
            if (DateChanged != null)
            {
                DateChanged(this, EventArgs.Empty);
            }
        }

        private void deleteScheduleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ScheduleDeleting != null)
            {
                AppEventArgs args = new AppEventArgs();
                args.App = schedulerControl1.SelectedAppointments[0];
                ScheduleDeleting(this, args);
            }
        }

        /// <summary>
        /// Centres the navigator over the time ruler and lines the zoomer up with it. For example,
        /// a 60 px ruler and a 40 px navigator give a left of 10. It then starts the caption timer.
        /// The ruler itself still uses default drawing, because Handled is not set.
        /// </summary>
        private void schedulerControl1_CustomDrawDayViewTimeRuler(object sender, CustomDrawObjectEventArgs e)
        {
            navigator1.Left = (e.Bounds.Width - navigator1.Width) / 2;
            zoomer1.Left = navigator1.Left;
            // The captions are updated on the timer tick, after this paint.
            m_setCaptionForServerTimer.Start();
        }

        /// <summary>
        /// Draws the separator between server columns when server time is shown. It draws a
        /// gradient, a border, a current-time line and, for the server whose span contains it, the
        /// offset arrow. With server time off, the default separator is drawn.
        /// </summary>
        private void schedulerControl1_CustomDrawGroupSeparator(object sender, CustomDrawObjectEventArgs e)
        {
            if (!m_showServerTime)
            {
                return;
            }
            // Recorded so CustomDrawResourceHeader can compute each server's separator span.
            m_resourceSeparatorWidth = e.Bounds.Width;

            Color startColor = Color.FromArgb(189, 190, 206);
            Color endColor = Color.FromArgb(249, 250, 253);

            Color borderColor = Color.FromArgb(128, 128, 128);

            // The 45° angle runs the gradient diagonally across the separator.
            fillGradient(e.Cache, e.Bounds, startColor, endColor, 45);
            e.Cache.DrawRectangle(e.Cache.GetPen(borderColor), e.Bounds);
            e.Handled = true;
            drawCurrentTimeLine(e.Cache.Graphics, e.Bounds);

            // Finds the server whose span, recorded from the header paint, contains this
            // separator.
            ServerStorage ss = getServerStorageFromBounds(e.Bounds);
            if (ss == null)
            {
                return;
            }
            Point p = getStartPoint(ss);
            if (p.IsEmpty)
            {
                return;
            }
            drawArrow(e.Cache.Graphics, p);
        }

        /// <summary>
        /// When server time is shown, it records each server's separator span as the width of
        /// m_resourceSeparatorWidth ending at its header's left edge. It draws the first server's
        /// arrow with the time ruler's Graphics. Handled is not set, so the header itself keeps its
        /// default look.
        /// </summary>
        private void schedulerControl1_CustomDrawResourceHeader(object sender, CustomDrawObjectEventArgs e)
        {
            if (!m_showServerTime)
            {
                return;
            }

            // set servers left and right values
            ResourceHeader rh = e.ObjectInfo as ResourceHeader;
            // Other header kinds are ignored.
            if (rh == null)
            {
                return;
            }
            // Headers of resources not in m_serversStorage are skipped.
            ServerStorage ss = m_serversStorage[rh.Resource];
            if (ss == null)
            {
                return;
            }
            // The span ends at the header's left edge, so the separator on that side belongs to
            // this server.
            ss.Left = rh.Bounds.Left - m_resourceSeparatorWidth;
            ss.Right = rh.Bounds.Left;

            // Add arrow
            if (m_serversStorage.IndexOf(ss) == 0)
            {
                // The first server's arrow is drawn here, not from a separator paint.
                TimeRulerViewInfo trvi = getTRVI();
                if (trvi == null)
                {
                    return;
                }
                if (trvi.Graphics == null)
                {
                    return;
                }
                Point p = getStartPoint(ss);
                if (p.IsEmpty)
                {
                    return;
                }
                drawArrow(trvi.Graphics, p);
            }
        }

        /// <summary>
        /// Cancels every deletion unless this class has opened the gate for it.
        /// </summary>
        private void schedulerStorage1_AppointmentDeleting(object sender, PersistentObjectCancelEventArgs e)
        {
            e.Cancel = !m_allowDeleteAppointments;
        }

        private void schedulerStorage1_AppointmentsChanged(object sender, PersistentObjectsEventArgs e)
        {
        }

        /// <summary>
        /// Raises JobStarting for the first selected appointment. Nothing is started here.
        /// </summary>
        private void startJobToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (schedulerControl1.SelectedAppointments.Count == 0 ||
                JobStarting == null) return;
            AppEventArgs args = new AppEventArgs();
            args.App = schedulerControl1.SelectedAppointments[0];
            JobStarting(this, args);
        }

        /// <summary>
        /// Raises JobStopping for the first selected appointment. Nothing is stopped here.
        /// </summary>
        private void stopJobToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (schedulerControl1.SelectedAppointments.Count == 0 ||
                JobStopping == null) return;
            AppEventArgs args = new AppEventArgs();
            args.App = schedulerControl1.SelectedAppointments[0];
            JobStopping(this, args);
        }

        private void schedulerStorage1_AppointmentsDeleted(object sender, PersistentObjectsEventArgs e)
        {
        }
        #region ProtectedHelpFunctions
        /// <summary>
        /// Virtual step to the next month for the monthly rules: FrequencyRecurrenceFactor months
        /// ahead. AddMonths clamps the day to the target month's length, so the 31st plus one month
        /// lands on the 30th in a 30-day month.
        /// </summary>
        protected virtual DateTime getNextMonthForMontlyRelative(DateTime startDate, ISchedule schedule)
        {
            return startDate.AddMonths(schedule.FrequencyRecurrenceFactor);
        }
        #endregion ProtectedHelpFunctions

        /// <summary>
        /// Help topic for this control.
        /// </summary>
        protected override HelpTopics GetHelpTopic() { return HelpTopics.Manage_Jobs_Calendar_Tab; }

        #region Coloring Time cell at the time of maintenance window
        /// <summary>
        /// Maintenance windows configured for a server name, or null when the options have none for
        /// it. Virtual, so a derived control can supply them differently.
        /// </summary>
        protected virtual List<TimeFrame> GetListTimeFrame(string server)
        {
            List<TimeFrame> result = null;
            // TryGetValue leaves result null when the key is missing.
            Options.Instance.MaintenWindowSQL.TryGetValue(server, out result);
            return result;
        }

        /// <summary>
        /// Matches dt against a weekly window: the day-of-week number (Sunday = 0) and hour must
        /// lie between the window's start and end Day and Hour, with both ends inclusive. A window
        /// whose end is before its start goes over the week's end: it matches from its start to
        /// the week's end and from the week's start to its end.
        /// </summary>
        private bool IsInTimeFrame(TimeFrame tf, DateTime dt)
        {
            // Days are compared as numbers, Sunday = 0 to Saturday = 6.
            bool afterStart = (int)dt.DayOfWeek > tf.Start.Day || ((int)dt.DayOfWeek == tf.Start.Day && dt.Hour >= tf.Start.Hour);
            bool beforeEnd = (int)dt.DayOfWeek < tf.End.Day || ((int)dt.DayOfWeek == tf.End.Day && dt.Hour <= tf.End.Hour);
            // For example, a window from Friday 22:00 (day 5) to Monday 02:00 (day 1) wraps.
            // Sunday 10:00 fails afterStart, since 0 < 5, but passes beforeEnd, since 0 < 1, so it
            // matches.
            if (tf.End.Day < tf.Start.Day || (tf.End.Day == tf.Start.Day && tf.End.Hour < tf.Start.Hour) ? afterStart || beforeEnd : afterStart && beforeEnd)
                return true;
            return false;
        }

        /// <summary>
        /// Shades Day view cells that lie fully inside one of the server's maintenance windows.
        /// Both the cell's start and its end must match the same window, and then the cell is
        /// filled solid and default drawing is skipped. Selected cells and cells of unknown servers
        /// are left alone.
        /// </summary>
        private void schedulerControl1_CustomDrawTimeCell(object sender, CustomDrawObjectEventArgs e)
        {
            SelectableIntervalViewInfo viewInfo = e.ObjectInfo as SelectableIntervalViewInfo;
            // Selected cells keep their selection colour.
            if (viewInfo.Selected)
                return;

            // Finds the server from the cell's resource.
            ServerStorage info = m_serversStorage[viewInfo.Resource];
            if (info == null) return;

            // Windows are looked up by server name on every cell paint.
            List<TimeFrame> listTimeFrame = GetListTimeFrame(info.Server.Name);
            if (listTimeFrame == null)
                return;

            HatchBrush brush =
                new HatchBrush(HatchStyle.Cross, Color.LightYellow, Color.DodgerBlue);
            SolidBrush solidBrush = new SolidBrush(Color.Blue);
            foreach (TimeFrame tf in listTimeFrame)
            {
                // The start must be inside a window before the end is checked against the same
                // window.
                if (IsInTimeFrame(tf, viewInfo.Interval.Start))
                {
                    // An end on the hour 00 is moved back one second so it counts as the previous
                    // day. For example, Sunday 23:00 to Monday 00:00 is checked with Sunday
                    // 23:59:59.
                    if (IsInTimeFrame(tf, viewInfo.Interval.End.Hour == 0 ? viewInfo.Interval.End.AddSeconds(-1) : viewInfo.Interval.End))
                    {
                        e.Graphics.FillRectangle(solidBrush, e.Bounds);
                        e.Handled = true;
                        break;
                    }
                }
            }
            brush.Dispose();
            solidBrush.Dispose();
        }
        #endregion

        /// <summary>
        /// Makes the fake day markers (label 4) transparent so only real items are visible.
        /// </summary>
        private void schedulerControl1_AppointmentViewInfoCustomizing(object sender, AppointmentViewInfoCustomizingEventArgs e)
        {
            if (e.ViewInfo.Appointment.LabelId == 4)
            {
                e.ViewInfo.Appearance.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Opens the custom menu on right-button release, but only when at least one server is
        /// loaded.
        /// </summary>
        private void schedulerControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && m_serversStorage.Count > 0)
            {
                popupMenuDevX123.ShowPopup(Control.MousePosition);            
            }
        }
    }
}
