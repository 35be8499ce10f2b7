/*
 * Fixed-size dialog that hosts a FrameSelectorControl for editing a list of TimeFrame values.
 * TimeFrames reads the control's list and hands assigned lists to SetTimeFrames. Info replaces the
 * caption text. OK forwards its click to the control's btnSelect_Click. The OK and Cancel buttons
 * carry dialog results, so a modal display closes with OK or Cancel.
 */
using Quest.JobManagement.UI.Controls;

using System;
using System.Drawing;

using System.Windows.Forms;

namespace Quest.JobManagement.UI.MaintanceWindow
{
	public class FrameSelectorFrm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		protected System.Windows.Forms.Button btnOK;
		protected System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.Label lImage;
        private Line line2;
        private FrameSelectorControl m_axScheduleControl;

        public FrameSelectorFrm()
		{
			InitializeComponent();
		}

        public System.Collections.Generic.List<TimeFrame> TimeFrames
        {
            get { return m_axScheduleControl.TimeFrames; }
            set
            {
                // Assigning null leaves the control's current frames unchanged.
                if (value != null)
                    m_axScheduleControl.SetTimeFrames(value);
            }
        }

	    public String Info
	    {
	        get { return lblCaption.Text; }
	        set { lblCaption.Text = value;}
	    }

	    private void btnOK_Click(object sender, System.EventArgs e)
		{
            // The button's DialogResult already makes the modal dialog close once this click
            // finishes, so the control's selection handler runs before it closes.
            m_axScheduleControl.btnSelect_Click(sender, e);
		}

		private void FrameSelectorFrm_HelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameSelectorFrm));
			this.lblCaption = new System.Windows.Forms.Label();
			this.lImage = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.line2 = new Quest.JobManagement.UI.Controls.Line();
            this.m_axScheduleControl = new Quest.JobManagement.UI.MaintanceWindow.FrameSelectorControl();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCaption.Location = new System.Drawing.Point(59, 13);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(521, 33);
            this.lblCaption.TabIndex = 7;
            this.lblCaption.Text = "Specify maintenance window for the instance. Selected time range will be marked w" +
                "ith blue in Job Manager\'s Calendar tab. You may select individual fields with Ctrl" +
                "+Click or a range with Shift+Click.";
            // 
            // lImage
            // 
            this.lImage.Image = ((System.Drawing.Image)(resources.GetObject("lImage.Image")));
            this.lImage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lImage.Location = new System.Drawing.Point(12, 9);
            this.lImage.Name = "lImage";
            this.lImage.Size = new System.Drawing.Size(41, 34);
            this.lImage.TabIndex = 6;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(433, 225);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(78, 22);
            this.btnOK.TabIndex = 22;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(517, 225);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(78, 22);
            this.btnCancel.TabIndex = 21;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // line2
            // 
            this.line2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.line2.Location = new System.Drawing.Point(12, 217);
            this.line2.Name = "line2";
            this.line2.Size = new System.Drawing.Size(583, 2);
            this.line2.TabIndex = 23;
            // 
            // m_axScheduleControl
            // 
            this.m_axScheduleControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_axScheduleControl.Location = new System.Drawing.Point(15, 55);
            this.m_axScheduleControl.Name = "m_axScheduleControl";
            this.m_axScheduleControl.Size = new System.Drawing.Size(577, 141);
            this.m_axScheduleControl.TabIndex = 24;
            // 
            // FrameSelectorFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(607, 259);
            this.Controls.Add(this.m_axScheduleControl);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lImage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrameSelectorFrm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Maintenance Window";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FrameSelectorFrm_HelpRequested);
            this.ResumeLayout(false);

		}
		#endregion

	
	}
}
