/*
 * Options dialog for two kinds of job lists, chosen with a combo box: index 0 shows the SQL view
 * and any other index shows the Windows tasks view, with only one view visible at a time. Add and
 * Delete act on whichever view is visible. OK writes the data of both views to the Options
 * singleton, raises the options-changed notification, and saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quest.JobManagement.UI.Controls;
using Quest.JobManagement.UI.Resources;

namespace Quest.JobManagement.UI.OptionPages
{
    public class FilterAndIcon : Form
    {
        private IContainer components;
        private Label lImage;
        private Label lblCaption;
        protected Button btnCancel;
        protected Button btnOK;
        private SelectFilterAndIconSQL m_selectFilterAndIcon;
        private ComboBox m_comboBox;
        /// <summary>
        /// GetCurrentView returns this field as SelectFilterAndIconSQL, so its type must derive
        /// from that class.
        /// </summary>
        private SelectFilterAndIconWIN m_selectFilterAndIconDer;
        private Line line2;
        protected Button btnAdd;
        protected Button btnDelete;

        public FilterAndIcon()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the combo box items exist only after
            // it.
            MyInitializeComponent();
        }

        private void MyInitializeComponent()
        {
            m_comboBox.SelectedIndex = 0;
        }

        private void AdvancedJMOptions_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpFile.Instance.ShowHelp(HelpTopics.Job_Options);
        }

        private void m_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For example, index 1 hides the SQL view, shows the Windows view, and switches the
            // caption to lblCaptionWin.
            m_selectFilterAndIcon.Visible = m_comboBox.SelectedIndex == 0;
            m_selectFilterAndIconDer.Visible = m_comboBox.SelectedIndex != 0;
            lblCaption.Text = m_comboBox.SelectedIndex == 0 ? Resource.lblCaptionSql 
                : Resource.lblCaptionWin;
        }

        private SelectFilterAndIconSQL GetCurrentView()
        {
            if(m_comboBox.SelectedIndex!=0)
                return m_selectFilterAndIconDer;
            return m_selectFilterAndIcon;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            GetCurrentView().AddMask();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            GetCurrentView().DeleteMask();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Both views are saved whichever one is visible. The notification is raised after both
            // updates, so listeners read the new values, and the save comes after the
            // notification.
            Options.Instance.UpdateTypeJobsSql(m_selectFilterAndIcon.TypeJobs);
            Options.Instance.UpdateTypeJobsWinTask(m_selectFilterAndIconDer.TypeJobsWin);
            Options.RaiseOptionsChangedNotify(this, EventArgs.Empty);
            Options.Instance.SaveOptions();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterAndIcon));
            this.lImage = new System.Windows.Forms.Label();
            this.lblCaption = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.m_comboBox = new System.Windows.Forms.ComboBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.line2 = new Quest.JobManagement.UI.Controls.Line();
            this.m_selectFilterAndIcon = new Quest.JobManagement.UI.OptionPages.SelectFilterAndIconSQL();
            this.m_selectFilterAndIconDer = new Quest.JobManagement.UI.OptionPages.SelectFilterAndIconWIN();
            this.SuspendLayout();
            // 
            // lImage
            // 
            resources.ApplyResources(this.lImage, "lImage");
            this.lImage.Name = "lImage";
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // m_comboBox
            // 
            resources.ApplyResources(this.m_comboBox, "m_comboBox");
            this.m_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBox.FormattingEnabled = true;
            this.m_comboBox.Items.AddRange(new object[] {
            resources.GetString("m_comboBox.Items"),
            resources.GetString("m_comboBox.Items1")});
            this.m_comboBox.Name = "m_comboBox";
            this.m_comboBox.SelectedIndexChanged += new System.EventHandler(this.m_comboBox_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // line2
            // 
            resources.ApplyResources(this.line2, "line2");
            this.line2.Name = "line2";
            // 
            // m_selectFilterAndIcon
            // 
            resources.ApplyResources(this.m_selectFilterAndIcon, "m_selectFilterAndIcon");
            this.m_selectFilterAndIcon.Name = "m_selectFilterAndIcon";
            // 
            // m_selectFilterAndIconDer
            // 
            resources.ApplyResources(this.m_selectFilterAndIconDer, "m_selectFilterAndIconDer");
            this.m_selectFilterAndIconDer.Name = "m_selectFilterAndIconDer";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.m_comboBox);
            this.Controls.Add(this.m_selectFilterAndIcon);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lImage);
            this.Controls.Add(this.m_selectFilterAndIconDer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterAndIcon";
            this.ShowIcon = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AdvancedJMOptions_HelpRequested);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        
    }
}
