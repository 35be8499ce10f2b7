/*
 * User control that chooses between Windows and SQL Server authentication. The login and password
 * fields are enabled only under SQL Server authentication. When Windows authentication is chosen,
 * the typed login moves into m_login and both boxes are cleared; switching back restores the login
 * but not the password. Editing the login raises LoginChanged, and pressing Enter in either box
 * raises EndOfSpecifyCredentials. Focus goes to the Windows radio button, the empty login box, or
 * the password box, in that order of preference.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quest.JobManagement.UI.Controls
{
	public class UCSQLAuthentication : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.RadioButton rdbWindows;
		private System.Windows.Forms.RadioButton rdbSQLServer;
		private System.Windows.Forms.Label lblLoginName;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtLoginName;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.CheckBox chkAlwaysPromtForLogin;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Saved login that is restored into the login box when SQL Server authentication is
		/// selected again.
		/// </summary>
		private string m_login;

		/// <summary>
		/// Null or empty values are ignored, so the designer caption stays.
		/// </summary>
		public string RadioButton1Name
		{
			get{return rdbWindows.Text;}
			set
			{
				if (value==null)
					return;
				if (value==String.Empty)
					return;
				rdbWindows.Text = value;
			}
		}
		public string RadioButton2Name
		{
			get{return rdbSQLServer.Text;}
			set
			{
				if (value==null)
					return;
				if (value==String.Empty)
					return;
				rdbSQLServer.Text = value;
			}
		}
		/// <summary>
		/// Checking one radio button unchecks the other and triggers rdbWindows_CheckedChanged,
		/// which clears or restores the fields.
		/// </summary>
		public bool IsWinAuthentication
		{
			get {return rdbWindows.Checked;}
			set
			{
				rdbWindows.Checked = value;
				rdbSQLServer.Checked = !value;
			}
		}

		public string LoginName
		{
			get{return txtLoginName.Text;}
			set
			{
				if (value == null)
					return;
				// Under Windows authentication the login is also kept aside, so switching to SQL
				// Server authentication shows it.
				if (rdbWindows.Checked)
					m_login = value;
				txtLoginName.Text = value;
			}
		}
		public string Password
		{
			get{return txtPassword.Text;}
			set
			{
				if (value == null)
					return;
				txtPassword.Text = value;
			}
		}
		public bool IsShowCheckbox
		{
			get{return chkAlwaysPromtForLogin.Visible;}
			set
			{
				chkAlwaysPromtForLogin.Visible = value;
			}
		}
		public bool IsAlwaysPromtForLogin
		{
			get{return chkAlwaysPromtForLogin.Checked;}
			set
			{
				chkAlwaysPromtForLogin.Checked = value;
			}
		}

        public UCSQLAuthentication()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// InitializeComponent checks rdbWindows before attaching this handler, so the event
			// never fired. This call applies the disabled state for the default Windows choice;
			// m_login is then reset, because the call copied the empty login into it.
			rdbWindows_CheckedChanged(new object(), new EventArgs());
			m_login = string.Empty;
		}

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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.rdbWindows = new System.Windows.Forms.RadioButton();
            this.rdbSQLServer = new System.Windows.Forms.RadioButton();
            this.lblLoginName = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtLoginName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkAlwaysPromtForLogin = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // rdbWindows
            // 
            this.rdbWindows.Checked = true;
            this.rdbWindows.Location = new System.Drawing.Point(0, 0);
            this.rdbWindows.Name = "rdbWindows";
            this.rdbWindows.Size = new System.Drawing.Size(150, 16);
            this.rdbWindows.TabIndex = 0;
            this.rdbWindows.TabStop = true;
            this.rdbWindows.Text = "Windows authentication";
            this.rdbWindows.CheckedChanged += new System.EventHandler(this.rdbWindows_CheckedChanged);
            // 
            // rdbSQLServer
            // 
            this.rdbSQLServer.Location = new System.Drawing.Point(0, 22);
            this.rdbSQLServer.Name = "rdbSQLServer";
            this.rdbSQLServer.Size = new System.Drawing.Size(179, 17);
            this.rdbSQLServer.TabIndex = 1;
            this.rdbSQLServer.Text = "SQL Server authentication";
            // 
            // lblLoginName
            // 
            this.lblLoginName.Location = new System.Drawing.Point(16, 45);
            this.lblLoginName.Name = "lblLoginName";
            this.lblLoginName.Size = new System.Drawing.Size(100, 13);
            this.lblLoginName.TabIndex = 2;
            this.lblLoginName.Text = "Login name:";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(16, 71);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(74, 13);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "Password:";
            // 
            // txtLoginName
            // 
            this.txtLoginName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLoginName.Location = new System.Drawing.Point(100, 43);
            this.txtLoginName.Name = "txtLoginName";
            this.txtLoginName.Size = new System.Drawing.Size(167, 21);
            this.txtLoginName.TabIndex = 3;
            this.txtLoginName.TextChanged += new System.EventHandler(this.txtLoginName_TextChanged);
            this.txtLoginName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Location = new System.Drawing.Point(100, 69);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(167, 21);
            this.txtPassword.TabIndex = 5;
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // chkAlwaysPromtForLogin
            // 
            this.chkAlwaysPromtForLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAlwaysPromtForLogin.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAlwaysPromtForLogin.Location = new System.Drawing.Point(18, 95);
            this.chkAlwaysPromtForLogin.Name = "chkAlwaysPromtForLogin";
            this.chkAlwaysPromtForLogin.Size = new System.Drawing.Size(249, 30);
            this.chkAlwaysPromtForLogin.TabIndex = 6;
            this.chkAlwaysPromtForLogin.TabStop = false;
            this.chkAlwaysPromtForLogin.Text = "Always promt for login name and password";
            this.chkAlwaysPromtForLogin.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAlwaysPromtForLogin.Visible = false;
            // 
            // UCSQLAuthentication
            // 
            this.Controls.Add(this.chkAlwaysPromtForLogin);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtLoginName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblLoginName);
            this.Controls.Add(this.rdbSQLServer);
            this.Controls.Add(this.rdbWindows);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "UCSQLAuthentication";
            this.Size = new System.Drawing.Size(267, 121);
            this.Enter += new System.EventHandler(this.UCSQLAuthentication_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		private void rdbWindows_CheckedChanged(object sender, EventArgs e)
		{
			// The radio buttons share a container, so this handler runs on both checking and
			// unchecking. For example, typing "sa" under SQL Server and then choosing Windows
			// stores "sa" and clears the boxes; choosing SQL Server again shows "sa" with an empty
			// password.
			if (rdbWindows.Checked)
			{
				m_login = txtLoginName.Text;
				txtLoginName.Text = string.Empty;
				txtPassword.Text = string.Empty;
			}
			else
			{
				txtLoginName.Text = m_login;
			}
			lblLoginName.Enabled = !rdbWindows.Checked;
			lblPassword.Enabled = !rdbWindows.Checked;
			txtLoginName.Enabled =  !rdbWindows.Checked;
			txtPassword.Enabled = !rdbWindows.Checked;
			chkAlwaysPromtForLogin.Enabled = !rdbWindows.Checked;
			setFocus();
		}

		
		public event EventHandler LoginChanged;
		public event EventHandler EndOfSpecifyCredentials;

		/// <summary>
		/// Also fires for programmatic changes, including the clears and restores made when the
		/// radio buttons switch.
		/// </summary>
		private void txtLoginName_TextChanged(object sender, EventArgs e)
		{
			if (LoginChanged != null)
			{
				LoginChanged(this, e);
			}
		}

		/// <summary>
		/// Attached to both the login and password boxes.
		/// </summary>
		private void txtPassword_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				if (EndOfSpecifyCredentials != null)
				{
					EndOfSpecifyCredentials(this, EventArgs.Empty);
				}
			}
		}

		private void setFocus()
		{
			if (rdbWindows.Checked)
			{
				rdbWindows.Focus();
				return;
			}
			if (txtLoginName.Text.Length == 0)
			{
				txtLoginName.Focus();
				return;
			}
			txtPassword.Focus();
		}

		private void UCSQLAuthentication_Enter(object sender, EventArgs e)
		{
			setFocus();
		}

		/// <summary>
		/// Declared with new, so it hides Control.Focus only when called through this type; it
		/// returns nothing.
		/// </summary>
		public new void Focus()
		{
			setFocus();
		}

	}
}
