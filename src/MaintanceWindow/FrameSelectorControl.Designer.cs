namespace Quest.JobManagement.UI.MaintanceWindow
{
    partial class FrameSelectorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid = new Quest.JobManagement.UI.MaintanceWindow.GridControlEx();
            this.view = new Quest.JobManagement.UI.MaintanceWindow.GridViewEx();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnUnselect = new System.Windows.Forms.Button();
            this.spnHours = new DevExpress.XtraEditors.SpinEdit();
            this.lblHour = new System.Windows.Forms.Label();
            this.cbHours = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.view)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnHours.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbHours.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 0);
            // 
            // 
            // 
            this.grid.EmbeddedNavigator.Name = "";
            this.grid.MainView = this.view;
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(529, 141);
            this.grid.TabIndex = 0;
            this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.view});
            // 
            // view
            // 
            this.view.Appearance.SelectedRow.BackColor = System.Drawing.Color.Blue;
            this.view.Appearance.SelectedRow.Options.UseBackColor = true;
            this.view.ColumnPanelRowHeight = 5;
            this.view.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
            this.view.GridControl = this.grid;
            this.view.HorzScrollStep = 1;
            this.view.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.view.IndicatorWidth = 45;
            this.view.Name = "view";
            this.view.OptionsBehavior.AutoUpdateTotalSummary = false;
            this.view.OptionsBehavior.Editable = false;
            this.view.OptionsBehavior.ImmediateUpdateRowPosition = false;
            this.view.OptionsBehavior.KeepGroupExpandedOnSorting = false;
            this.view.OptionsBehavior.SmartVertScrollBar = false;
            this.view.OptionsCustomization.AllowColumnMoving = false;
            this.view.OptionsCustomization.AllowColumnResizing = false;
            this.view.OptionsCustomization.AllowFilter = false;
            this.view.OptionsCustomization.AllowGroup = false;
            this.view.OptionsCustomization.AllowSort = false;
            this.view.OptionsDetail.AllowZoomDetail = false;
            this.view.OptionsDetail.SmartDetailExpand = false;
            this.view.OptionsFilter.AllowColumnMRUFilterList = false;
            this.view.OptionsFilter.AllowFilterEditor = false;
            this.view.OptionsFilter.AllowMRUFilterList = false;
            this.view.OptionsHint.ShowCellHints = false;
            this.view.OptionsHint.ShowColumnHeaderHints = false;
            this.view.OptionsMenu.EnableColumnMenu = false;
            this.view.OptionsMenu.EnableFooterMenu = false;
            this.view.OptionsMenu.EnableGroupPanelMenu = false;
            this.view.OptionsNavigation.AutoMoveRowFocus = false;
            this.view.OptionsNavigation.UseTabKey = false;
            this.view.OptionsPrint.AutoWidth = false;
            this.view.OptionsPrint.ExpandAllGroups = false;
            this.view.OptionsPrint.PrintFooter = false;
            this.view.OptionsPrint.PrintGroupFooter = false;
            this.view.OptionsPrint.PrintHeader = false;
            this.view.OptionsPrint.PrintHorzLines = false;
            this.view.OptionsPrint.PrintVertLines = false;
            this.view.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.view.OptionsSelection.EnableAppearanceHideSelection = false;
            this.view.OptionsSelection.MultiSelect = true;
            this.view.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.view.OptionsView.ShowGroupPanel = false;
            this.view.RowHeight = 5;
            this.view.ScrollStyle = DevExpress.XtraGrid.Views.Grid.ScrollStyleFlags.None;
            this.view.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            // 
            // btnSelect
            // 
            this.btnSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelect.Location = new System.Drawing.Point(3, 116);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.Text = "*Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Visible = false;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnUnselect
            // 
            this.btnUnselect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnUnselect.Location = new System.Drawing.Point(84, 116);
            this.btnUnselect.Name = "btnUnselect";
            this.btnUnselect.Size = new System.Drawing.Size(75, 23);
            this.btnUnselect.TabIndex = 3;
            this.btnUnselect.Text = "*Unselect";
            this.btnUnselect.UseVisualStyleBackColor = true;
            this.btnUnselect.Visible = false;
            this.btnUnselect.Click += new System.EventHandler(this.btnUnselect_Click);
            // 
            // spnHours
            // 
            this.spnHours.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.spnHours.EditValue = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.spnHours.Enabled = false;
            this.spnHours.Location = new System.Drawing.Point(440, 118);
            this.spnHours.Name = "spnHours";
            this.spnHours.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spnHours.Properties.IsFloatValue = false;
            this.spnHours.Properties.Mask.EditMask = "d";
            this.spnHours.Properties.MaxValue = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.spnHours.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spnHours.Size = new System.Drawing.Size(52, 20);
            this.spnHours.TabIndex = 5;
            this.spnHours.Visible = false;
            this.spnHours.EditValueChanged += new System.EventHandler(this.spnHours_EditValueChanged);
            // 
            // lblHour
            // 
            this.lblHour.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHour.AutoSize = true;
            this.lblHour.Location = new System.Drawing.Point(498, 121);
            this.lblHour.Name = "lblHour";
            this.lblHour.Size = new System.Drawing.Size(32, 13);
            this.lblHour.TabIndex = 4;
            this.lblHour.Text = "*hour";
            this.lblHour.Visible = false;
            // 
            // cbHours
            // 
            this.cbHours.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbHours.Location = new System.Drawing.Point(348, 119);
            this.cbHours.Name = "cbHours";
            this.cbHours.Properties.Caption = "*Starts every:";
            this.cbHours.Size = new System.Drawing.Size(86, 19);
            this.cbHours.TabIndex = 6;
            this.cbHours.Visible = false;
            this.cbHours.CheckedChanged += new System.EventHandler(this.cbHours_CheckedChanged);
            // 
            // FrameSelectorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbHours);
            this.Controls.Add(this.spnHours);
            this.Controls.Add(this.lblHour);
            this.Controls.Add(this.btnUnselect);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.grid);
            this.Name = "FrameSelectorControl";
            this.Size = new System.Drawing.Size(529, 141);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.view)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnHours.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbHours.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnUnselect;
        private DevExpress.XtraEditors.SpinEdit spnHours;
        private System.Windows.Forms.Label lblHour;
        private DevExpress.XtraEditors.CheckEdit cbHours;
        private GridControlEx grid;
        private GridViewEx view;
    }
}
