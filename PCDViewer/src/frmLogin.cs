/*
 * Lets the user pick one of the export document's receivers, confirm with that receiver's
 * password, and then read back the chosen receiver's ID. On load, the form reads the document's
 * "Receivers" custom property and fills an ID/username/password table bound to the combo box. It
 * then preselects the last user ID stored in the registry. OK compares the typed text with the
 * combo's selected value and, on a match, stores the row's ID and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data;
using CustomerInformationLib;
using CompoundDocumentExport;

namespace PCDViewer
{
	/// <summary>
	/// Summary description for frmLogin.
	/// </summary>
	public class frmLogin : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblUsername;
		private System.Windows.Forms.Label lblPassword;
		public System.Windows.Forms.ComboBox cmbUsername;
		public System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private CompoundDocumentExport.ExportDocument m_Doc;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Written only by a successful OK check and otherwise left at 0.
		/// </summary>
		private int m_SelID;

		public frmLogin(CompoundDocumentExport.ExportDocument Document)
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			this.m_Doc = Document;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblUsername = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.cmbUsername = new System.Windows.Forms.ComboBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUsername
            // 
            this.lblUsername.Location = new System.Drawing.Point(4, 4);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(84, 16);
            this.lblUsername.TabIndex = 0;
            this.lblUsername.Text = "Benutzername:";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(4, 28);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(84, 16);
            this.lblPassword.TabIndex = 0;
            this.lblPassword.Text = "Passwort:";
            // 
            // cmbUsername
            // 
            this.cmbUsername.Location = new System.Drawing.Point(88, 0);
            this.cmbUsername.Name = "cmbUsername";
            this.cmbUsername.Size = new System.Drawing.Size(196, 21);
            this.cmbUsername.TabIndex = 1;
            this.cmbUsername.SelectedValueChanged += new System.EventHandler(this.cmbUsername_SelectedValueChanged);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(88, 24);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(196, 20);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.Text = "";
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(128, 48);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(208, 48);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmLogin
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 75);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.cmbUsername);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bestätigung";
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.ResumeLayout(false);

        }
		#endregion

		public int SelectedID 
		{
			get 
			{
				return this.m_SelID;
			}
		}

		private void frmLogin_Load(object sender, System.EventArgs e)
		{
			// abort if no receivers property is available
			if (this.m_Doc==null ||
				this.m_Doc.CustomProperties["Receivers"]==null ||
				this.m_Doc.CustomProperties["Receivers"].Value.GetType() != typeof(CustomerMemberCollection)) 
			{
				// Setting DialogResult during Load closes the dialog as cancelled when the
				// document has no receivers collection.
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			// create data source for combobox
			DataTable UserTable = new DataTable("Users");

			UserTable.Columns.Add("ID",typeof(Int32));
			UserTable.Columns.Add("Username",typeof(string));
			UserTable.Columns.Add("Password",typeof(string));

			// One array is reused for every row, because Rows.Add copies its values into a new row
			// and stores the ID text in the Int32 column.
			string[] RowDefinition = new string[3];

			CustomerMemberCollection Users = (CustomerMemberCollection)this.m_Doc.CustomProperties["Receivers"].Value;
			CustomerMember TempMember;

			for (int i=0;i<Users.Count;i++) 
			{
				TempMember = Users[i];

				RowDefinition[0] = TempMember.ID.ToString();
				RowDefinition[1] = TempMember.Username;
				RowDefinition[2] = TempMember.password;
				UserTable.Rows.Add(RowDefinition);
			}

			cmbUsername.DataSource = UserTable;
			cmbUsername.DisplayMember = "Username";
			// With the password as ValueMember, SelectedValue is the text that btnOK_Click
			// compares against.
			cmbUsername.ValueMember = "Password";

			// get default item from registry
			int SelUser;
			try 
			{
				// If the key is missing, OpenSubKey gives null and the exception is swallowed
				// below, so nothing is preselected. A missing value falls back to "-1".
				SelUser = Convert.ToInt32(Registry.CurrentUser.OpenSubKey(@"Software\Planet GmbH").GetValue("LastUserID","-1"));

				if (SelUser > -1 ) 
				{
					// select the item which contains the ID
					for (int i=0;i<UserTable.Rows.Count;i++) 
					{
						// For example, a stored LastUserID of 7 selects the first row whose ID
						// column is 7.
						if ( Convert.ToInt32(UserTable.Rows[i].ItemArray[0]) == SelUser ) 
						{
							cmbUsername.SelectedIndex = i;
							break;
						}
					}
				}
			} 
			catch {}

			// set activecontrol to password textbox
			this.ActiveControl = this.txtPassword;

		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (this.txtPassword.Text == this.cmbUsername.SelectedValue.ToString() ) 
			{
				DataTable Users = (DataTable)cmbUsername.DataSource;

				// get the ID of the selected row
				for (int i=0;i<Users.Rows.Count;i++) 
				{
					// Row index equals combo index because the combo is bound directly to this
					// table in load order.
					if (i == this.cmbUsername.SelectedIndex) 
					{
						this.m_SelID = Convert.ToInt32( Users.Rows[i].ItemArray[0] );
					}
				}

				this.DialogResult = DialogResult.OK;
			}
			else 
			{
				MessageBox.Show("Das eingegebene Passwort ist falsch.");
			}
		}

		private void cmbUsername_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Clears any typed password so that text entered for one user is not checked against
			// another.
			this.txtPassword.Text = "";
			this.txtPassword.Focus();
		}

		private void txtPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return ) 
			{
				// Enter in the password box runs the same check as clicking OK.
				btnOK_Click(null, null);
			}
		}
	}
}
