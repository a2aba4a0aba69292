/*
 * Dialog that mails an exported document file to members picked in a search grid and records the
 * dispatch in database tables. Each picked member's email is the shared key of the recipient list
 * box and two hashtables, one holding the member object and one a username/password pair. That
 * pair comes from the database, or from a login dialog when the check or permission flags read
 * from the document require it. OK first writes sender and receivers into the document's custom
 * properties. SendEmail then finds the SMTP server of the editor's customer, sends the mails,
 * writes the mail, allocation and to-do rows, and writes the properties again. The document file
 * is released around each send and again when the form closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mail;
using System.Windows.Forms;
using plnMembersearch;
using CustomerInformationLib;
using PlanetTools;

namespace CompoundDocumentExport
{
	/// <summary>
	/// Zusammenfassung für frmSendAsEmail.
	/// </summary>
	public class frmSendAsEmail : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel pnlSearch;
		private plnMembersearch.ucSearchGrid ucSearchGrid;
		private plnMembersearch.ucSearch ucSearch;
		private System.Windows.Forms.GroupBox grpReceivers;
		private System.Windows.Forms.ListBox lbRec;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox txtTitle;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox txtText;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnToggleSearch;
		private System.Windows.Forms.Button btnDelete;
		private Infragistics.Win.UltraWinProgressBar.UltraProgressBar pbMails;
		/// <summary>
		/// Both boxes are disabled; only LoadInfo sets them, from the document's CheckDone and
		/// PermissionDone properties, and they decide whether recipients need login data.
		/// </summary>
		private System.Windows.Forms.CheckBox ckbCheck;
		private System.Windows.Forms.CheckBox ckbPermission;
		/// <summary>
		/// Hidden and never set in this class; when checked, SendEmail sends one mail to all
		/// recipients instead of one per recipient.
		/// </summary>
		private System.Windows.Forms.CheckBox ckbSendSingleFile;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Maps a recipient's email, as shown in lbRec, to its CustomerMember; kept in step with
		/// lbRec by the selection and delete handlers.
		/// </summary>
		private Hashtable			Members = new Hashtable();
		/// <summary>
		/// Maps an email to a two-element array holding username at index 0 and password at index
		/// 1; written with Add, so a second entry for the same email would throw.
		/// </summary>
		private Hashtable			Logins = new Hashtable();
		private CustomerMember		m_Editor = null;
		private ExportDocument		m_Doc = null;

		/// <summary>
		/// Both constructors reject a null document, an empty path or a missing file. They show the
		/// error at once and close the form from Load, because closing is not possible during
		/// construction.
		/// </summary>
		public frmSendAsEmail(CustomerMember Editor, ExportDocument Document)
		{
			InitializeComponent();
			m_Doc = Document;
			if(m_Doc == null || m_Doc.Filepath.Length == 0 || !System.IO.File.Exists(m_Doc.Filepath))
			{
				MessageBox.Show("Das übergebene Dokument ist ungültig." + Environment.NewLine +
					"Versenden abgebrochen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// This handler is attached after InitializeComponent, so frmSendAsEmail_Load still
				// runs before it and must tolerate the invalid document.
				this.Load += delegate { this.Close(); };
			}
			m_Editor = Editor;
		}
		/// <summary>
		/// Without an editor argument, the editor is the member whose ID is stored as LastUserID
		/// under the current user's registry key.
		/// </summary>
		public frmSendAsEmail(ExportDocument Document)
		{
			InitializeComponent();
			m_Doc = Document;
			if(m_Doc == null || m_Doc.Filepath.Length == 0 || !System.IO.File.Exists(m_Doc.Filepath))
			{
				MessageBox.Show("Das übergebene Dokument ist ungültig." + Environment.NewLine +
					"Versenden abgebrochen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.Load += delegate { this.Close(); };
			}
			try
			{
				Microsoft.Win32.RegistryKey hReg=Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Planet GmbH\");
				// A missing value defaults to "-1". A missing key leaves hReg null, and the
				// resulting exception falls into the catch, which also yields member -1.
				m_Editor = new CustomerMember(Convert.ToInt32(hReg.GetValue("LastUserID","-1")));
				hReg.Close();
			}
			catch
			{
				m_Editor = new CustomerMember(-1);
			}
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSendAsEmail));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this.pnlSearch = new System.Windows.Forms.Panel();
			this.ucSearchGrid = new plnMembersearch.ucSearchGrid();
			this.ucSearch = new plnMembersearch.ucSearch();
			this.grpReceivers = new System.Windows.Forms.GroupBox();
			this.btnToggleSearch = new System.Windows.Forms.Button();
			this.lbRec = new System.Windows.Forms.ListBox();
			this.btnDelete = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtText = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pbMails = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
			this.ckbCheck = new System.Windows.Forms.CheckBox();
			this.ckbPermission = new System.Windows.Forms.CheckBox();
			this.ckbSendSingleFile = new System.Windows.Forms.CheckBox();
			this.pnlSearch.SuspendLayout();
			this.grpReceivers.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlSearch
			// 
			this.pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pnlSearch.Controls.Add(this.ucSearchGrid);
			this.pnlSearch.Controls.Add(this.ucSearch);
			this.pnlSearch.Location = new System.Drawing.Point(208, 48);
			this.pnlSearch.Name = "pnlSearch";
			this.pnlSearch.Size = new System.Drawing.Size(712, 484);
			this.pnlSearch.TabIndex = 0;
			// 
			// ucSearchGrid
			// 
			this.ucSearchGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucSearchGrid.Location = new System.Drawing.Point(212, 0);
			this.ucSearchGrid.Name = "ucSearchGrid";
			this.ucSearchGrid.set_CustomerCreateVisible = true;
			this.ucSearchGrid.set_CustomerSelectVisible = true;
			this.ucSearchGrid.set_GridTextVisible = true;
			this.ucSearchGrid.set_ProjectID = -1;
			this.ucSearchGrid.set_SystemID = -1;
			this.ucSearchGrid.set_TaskForceLaunch = -1;
			this.ucSearchGrid.Size = new System.Drawing.Size(500, 484);
			this.ucSearchGrid.TabIndex = 0;
			this.ucSearchGrid.sg_memDone += new plnMembersearch.ucSearchGrid.sg_memDoneDelegate(this.ucSearchGrid_sg_memDone);
			this.ucSearchGrid.sg_ClearSearchFields += new plnMembersearch.ucSearchGrid.sg_ClearSearchFieldsDelegate(this.ucSearchGrid_sg_ClearSearchFields);
			this.ucSearchGrid.sg_membersSelected += new plnMembersearch.ucSearchGrid.sg_membersSelectedDelegate(this.ucSearchGrid_sg_membersSelected);
			// 
			// ucSearch
			// 
			this.ucSearch.Dock = System.Windows.Forms.DockStyle.Left;
			this.ucSearch.Location = new System.Drawing.Point(0, 0);
			this.ucSearch.Name = "ucSearch";
			this.ucSearch.set_ErweitereSucheExpand = true;
			this.ucSearch.set_ICS = System.Windows.Forms.CheckState.Unchecked;
			this.ucSearch.set_InputConfirmation = true;
			this.ucSearch.set_Mandant = System.Windows.Forms.CheckState.Unchecked;
			this.ucSearch.set_Portal = System.Windows.Forms.CheckState.Unchecked;
			this.ucSearch.set_Wartung = System.Windows.Forms.CheckState.Unchecked;
			this.ucSearch.Size = new System.Drawing.Size(212, 484);
			this.ucSearch.TabIndex = 1;
			this.ucSearch.s_Searching += new plnMembersearch.ucSearch.s_SearchingDelegate(this.ucSearch_s_Searching);
			// 
			// grpReceivers
			// 
			this.grpReceivers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.grpReceivers.Controls.Add(this.btnToggleSearch);
			this.grpReceivers.Controls.Add(this.lbRec);
			this.grpReceivers.Controls.Add(this.btnDelete);
			this.grpReceivers.Location = new System.Drawing.Point(0, 4);
			this.grpReceivers.Name = "grpReceivers";
			this.grpReceivers.Size = new System.Drawing.Size(208, 528);
			this.grpReceivers.TabIndex = 1;
			this.grpReceivers.TabStop = false;
			this.grpReceivers.Text = "Empfänger";
			// 
			// btnToggleSearch
			// 
			this.btnToggleSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnToggleSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnToggleSearch.Image")));
			this.btnToggleSearch.Location = new System.Drawing.Point(176, 16);
			this.btnToggleSearch.Name = "btnToggleSearch";
			this.btnToggleSearch.Size = new System.Drawing.Size(28, 23);
			this.btnToggleSearch.TabIndex = 1;
			this.btnToggleSearch.Click += new System.EventHandler(this.btnToggleSearch_Click);
			// 
			// lbRec
			// 
			this.lbRec.BackColor = System.Drawing.SystemColors.Control;
			this.lbRec.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbRec.Location = new System.Drawing.Point(4, 40);
			this.lbRec.Name = "lbRec";
			this.lbRec.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.lbRec.Size = new System.Drawing.Size(202, 483);
			this.lbRec.TabIndex = 0;
			// 
			// btnDelete
			// 
			this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
			this.btnDelete.Location = new System.Drawing.Point(144, 16);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(28, 23);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(208, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Betreff";
			// 
			// txtTitle
			// 
			this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtTitle.Location = new System.Drawing.Point(208, 20);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(712, 20);
			this.txtTitle.TabIndex = 3;
			this.txtTitle.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(208, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Text";
			// 
			// txtText
			// 
			this.txtText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtText.Location = new System.Drawing.Point(208, 64);
			this.txtText.Multiline = true;
			this.txtText.Name = "txtText";
			this.txtText.Size = new System.Drawing.Size(712, 436);
			this.txtText.TabIndex = 5;
			this.txtText.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOK.Location = new System.Drawing.Point(840, 504);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnCancel.Location = new System.Drawing.Point(756, 504);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Abbrechen";
			// 
			// pbMails
			// 
			this.pbMails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			appearance1.BackColor = System.Drawing.Color.White;
			this.pbMails.Appearance = appearance1;
			appearance2.BackColor = System.Drawing.Color.LightSkyBlue;
			appearance2.BackColor2 = System.Drawing.Color.RoyalBlue;
			appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.pbMails.FillAppearance = appearance2;
			this.pbMails.Location = new System.Drawing.Point(212, 504);
			this.pbMails.Name = "pbMails";
			this.pbMails.Size = new System.Drawing.Size(540, 23);
			this.pbMails.TabIndex = 7;
			this.pbMails.Text = "[Formatted]";
			// 
			// ckbCheck
			// 
			this.ckbCheck.Enabled = false;
			this.ckbCheck.Location = new System.Drawing.Point(308, 0);
			this.ckbCheck.Name = "ckbCheck";
			this.ckbCheck.Size = new System.Drawing.Size(68, 20);
			this.ckbCheck.TabIndex = 8;
			this.ckbCheck.Text = "Prüfung";
			// 
			// ckbPermission
			// 
			this.ckbPermission.Enabled = false;
			this.ckbPermission.Location = new System.Drawing.Point(376, 0);
			this.ckbPermission.Name = "ckbPermission";
			this.ckbPermission.Size = new System.Drawing.Size(96, 20);
			this.ckbPermission.TabIndex = 8;
			this.ckbPermission.Text = "Genehmigung";
			// 
			// ckbSendSingleFile
			// 
			this.ckbSendSingleFile.Location = new System.Drawing.Point(472, 0);
			this.ckbSendSingleFile.Name = "ckbSendSingleFile";
			this.ckbSendSingleFile.Size = new System.Drawing.Size(172, 20);
			this.ckbSendSingleFile.TabIndex = 9;
			this.ckbSendSingleFile.Text = "Alle Empfänger in eine PCD";
			this.ckbSendSingleFile.Visible = false;
			// 
			// frmSendAsEmail
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(920, 529);
			this.Controls.Add(this.ckbSendSingleFile);
			this.Controls.Add(this.pnlSearch);
			this.Controls.Add(this.pbMails);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtText);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtTitle);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.grpReceivers);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.ckbCheck);
			this.Controls.Add(this.ckbPermission);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmSendAsEmail";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PCD versenden";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmSendAsEmail_Closing);
			this.Load += new System.EventHandler(this.frmSendAsEmail_Load);
			this.pnlSearch.ResumeLayout(false);
			this.grpReceivers.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Init-Funktionen
		/// <summary>
		/// Registers the editor's own login under the editor's email, so a later selection of the
		/// editor keeps this entry instead of adding a second one.
		/// </summary>
		private void Init()
		{
			string[] Login = new string[2];
			Login[0] = GetMemberUsername(m_Editor);
			Login[1] = GetMemberPassword(m_Editor);
			Logins.Add(m_Editor.ContactData.Email, Login);
		}
		#endregion

		#region Event-Funktionen
		// ucSearch.OnSearching
		private void ucSearch_s_Searching(plnMembersearch.SearchObject _Search)
		{
			// Forwards the search criteria from the search panel to the result grid.
			ucSearchGrid.init_Search(_Search);
		}
		// ucSearchGrid.OnClearSearchFields
		private void ucSearchGrid_sg_ClearSearchFields()
		{
			ucSearch.init_ClearSearchFields();
		}
		// Form.Load
		private void frmSendAsEmail_Load(object sender, System.EventArgs e)
		{
			// Makes the form visible before the document flags are read and the grid is filled for
			// the editor.
			base.Show();
			LoadInfo();
			ucSearchGrid.set_Member = m_Editor;
			ucSearchGrid.init_Grid();
		}

		// ucSearchGrid.OnMemberSelected
		private void ucSearchGrid_sg_membersSelected(CustomerMemberCollection cilMembersColl)
		{
			// Members without an email or already listed are skipped, which also keeps the
			// Members.Add below from meeting a duplicate key.
			for(int i=0;i<cilMembersColl.Count;i++)
			{
				if(cilMembersColl[i].ContactData.Email.Length > 0 && !lbRec.Items.Contains(cilMembersColl[i].ContactData.Email))
				{
					string Username = GetMemberUsername(cilMembersColl[i]);
					string Password = GetMemberPassword(cilMembersColl[i]);
					// Login data is demanded only when the document asks for a check or a
					// permission; otherwise empty username and password are stored as they are.
					if(ckbCheck.Checked || ckbPermission.Checked)
					{
						if(Username.Length == 0 || Password.Length == 0)
						{
							string Message = "";
							if(Username.Length == 0)
								Message += "Für den gewählten Mitarbeiter sind keine Logininformationen vorhanden.";
							else if(Password.Length == 0)
								Message += "Für den gewählten Mitarbeiter ist kein Passwort vergeben.";
							// Declining the prompt or cancelling the login dialog drops this
							// member from the list and moves on to the next one.
							if(MessageBox.Show(Message + "\nWollen Sie die fehlenden Informationen ergänzen?", "Fehlendes Login", 
								MessageBoxButtons.YesNo) != DialogResult.Yes)
								continue;
							frmCreateLogin frm = new frmCreateLogin();
							// A known username is locked in the dialog, and focus goes to the
							// password, so only the missing part is entered.
							if(Username.Length > 0)
							{
								frm.txtUsername.Text = Username;
								frm.txtUsername.ReadOnly = true;
								frm.ActiveControl = frm.txtPassword;
							}
							if(frm.ShowDialog() != DialogResult.OK)
								continue;
							Username = frm.txtUsername.Text;
							Password = frm.txtPassword.Text;
						}
					}
					lbRec.Items.Add(cilMembersColl[i].ContactData.Email);
					Members.Add(cilMembersColl[i].ContactData.Email, cilMembersColl[i]);
					// An existing login entry, for example the editor's from Init, is kept and not
					// overwritten.
					if(!Logins.Contains(cilMembersColl[i].ContactData.Email))
					{
						string[] Login = new string[2];
						Login[0] = Username;
						Login[1] = Password;
						Logins.Add(cilMembersColl[i].ContactData.Email, Login);
					}
				}
			}
		}
		// ucSearchGrid.OnMemberDone
		private void ucSearchGrid_sg_memDone()
		{
			pnlSearch.Visible = false;
		}
		// btnToggleSearch.Click
		private void btnToggleSearch_Click(object sender, System.EventArgs e)
		{
			pnlSearch.Visible = !pnlSearch.Visible;
		}
		// btnDelete.Click
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// Each pass removes the first selected item from both tables and the list. Removing it
			// from Items also shrinks SelectedItems, so the loop ends once nothing is selected.
			while(lbRec.SelectedItems.Count > 0)
			{
				Members.Remove(lbRec.SelectedItems[0]);
				Logins.Remove(lbRec.SelectedItems[0]);
				lbRec.Items.Remove(lbRec.SelectedItems[0]);
			}
		}

		// btnOk.Click
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Receivers are written before sending. SendEmail writes them again at its end,
			// because it replaces m_Doc with reopened instances.
			UpdatePCD();
			SendEmail();
			// Setting DialogResult closes a modal form, even when SendEmail returned early for a
			// missing SMTP server.
			this.DialogResult = DialogResult.OK;
		}
		#endregion

		#region Allgemein
		// Einträge aus Custom-Inforamtionen holen
		private void LoadInfo()
		{
			// Only the presence of the properties matters; their values are not read.
			if(m_Doc == null)
				return;

			if(m_Doc.CustomProperties["CheckDone"] != null)
				ckbCheck.Checked = true;

			if(m_Doc.CustomProperties["PermissionDone"] != null)
				ckbPermission.Checked = true;
		}

		// Mails versenden
		private void SendEmail()
		{
			// SMTP-Server für diesen Kunen ermitteln
			SqlConnection objConnection = new SqlConnection(new Connector().ConnStringSQL(""));
			// The SMTP server is a column of the editor's customer row; an empty result aborts
			// sending before any mail, database record or second UpdatePCD.
			SqlCommand objCommand = new SqlCommand("SELECT " + 
				"CIS_CUSTOMER.SMTP_SERVER " +
				"FROM CIS_CUSTOMER WHERE CIS_CUSTOMER.ID = " + m_Editor.CustomerID.ToString(), objConnection);
			SqlDataReader objReader;
			string SMTPServer = "";
			string Receiver = "";

			objConnection.Open();
			objReader = objCommand.ExecuteReader();
			if(objReader.HasRows)
			{
				objReader.Read();
				SMTPServer = objReader[0].ToString();
			}
			if(SMTPServer.Length == 0)
			{
				MessageBox.Show("Für ihre Firma ist kein SMTP-Server konfiguriert, dass Versenden der Emails schlug fehl.");
				return;
			}
			objConnection.Close();
			
			// Mailinstanz erstellen
			pbMails.Maximum = lbRec.Items.Count;
			pbMails.Value = 0;
			pbMails.Text = "Versende Emails";
			MailMessage objMail = new MailMessage();
			objMail.From = m_Editor.ContactData.Email;
			objMail.Subject = txtTitle.Text;
			objMail.Body = txtText.Text;
			// An empty subject is replaced by a fixed text; the empty body is sent as it is.
			if(objMail.Subject.Length ==0) objMail.Subject = "Kein Betreff";
			SmtpMail.SmtpServer = SMTPServer;

			// Wenn die Empfänger in einer einzelnen Email versandt werden
			if(ckbSendSingleFile.Checked)
			{
				// PCD der Mail anhängen
				if(m_Doc != null && m_Doc.Filepath.Length > 0)
				{
					try
					{
						// Attachment errors are swallowed, so the mail still goes out without the
						// file.
						MailAttachment objAttach = new MailAttachment(m_Doc.Filepath, MailEncoding.Base64);
						objMail.Attachments.Add(objAttach);
					}
					catch{}
				}
				// Alle Empfänger der Mail hinzu für
				for(int i=0;i<lbRec.Items.Count;i++)
				{
					Receiver = lbRec.Items[i].ToString();
					pbMails.Value++;
					if(Receiver.Length != 0)
						objMail.To += Receiver + ";";
				}
				// und versenden; die PCD dafür freigeben und danach wieder öffnen
				m_Doc.ReleaseDocument();
				try{SmtpMail.Send(objMail);}
				catch(Exception ex){MessageBox.Show("Beim Versenden der Email an \"" + objMail.To + "\" trat folgender Fehler auf:\n" + 
					ex.Message);}
				// Reopening from the same path gives m_Doc a new instance for the steps that
				// follow.
				m_Doc = new ExportDocument(m_Doc.Filepath);
			}

			// sonst pro Empfänger eine Email stellen
			else
			{
				// Alle Empfänger als einzelne Mails versenden
				Property recp = null;
				// The existing receiver list is saved only when its value is a
				// CustomerMemberCollection. It is restored after the loop, because the loop
				// overwrites the property with one recipient at a time.
				if(m_Doc.CustomProperties["Receivers"] != null && 
					m_Doc.CustomProperties["Receivers"].Value.GetType() == 
					typeof(CustomerInformationLib.CustomerMemberCollection))
					recp = m_Doc.CustomProperties["Receivers"];
				for(int i=0;i<lbRec.Items.Count;i++)
				{
					Receiver = lbRec.Items[i].ToString();
					pbMails.Value++;
					if(Receiver.Length != 0)
					{
						// Each pass reuses the same MailMessage and replaces To, so every mail has
						// exactly one addressee.
						objMail.To = Receiver;
						// The member is refreshed from the current flags and its stored login
						// before it becomes the sole entry of the document's Receivers property
						// for this mail.
						CustomerMember Mem = (CustomerMember)Members[lbRec.Items[i].ToString()];
						Mem.CanCheck = ckbCheck.Checked;
						Mem.CanPermit = ckbPermission.Checked;
						Mem.HasChecked = false;
						Mem.HasPermited = false;
						Mem.Username = ((string[])Logins[lbRec.Items[i].ToString()])[0];
						Mem.password = ((string[])Logins[lbRec.Items[i].ToString()])[1];
						CustomerMemberCollection receivers = new CustomerMemberCollection();
						receivers.Add(Mem);
						if(m_Doc.CustomProperties["Receivers"] != null)
							m_Doc.CustomProperties["Receivers"] = 
								new Property("Receivers", "Empfänger", receivers, true, "Empfänger");
						else
							m_Doc.CustomProperties.Add("Receivers", "Empfänger", receivers, true, "Empfänger");
						// PCD der Mail anhängen
						if(m_Doc != null && m_Doc.Filepath.Length > 0)
						{
							try
							{
								MailAttachment objAttach = new MailAttachment(m_Doc.Filepath, MailEncoding.Base64);
								// Clearing first keeps each mail to a single attachment, since the
								// MailMessage is reused across recipients.
								objMail.Attachments.Clear();
								objMail.Attachments.Add(objAttach);
							}
							catch{}
						}
						// PCD zum Anhängen freigeben und danach wieder öffnen
						m_Doc.ReleaseDocument();
						try{SmtpMail.Send(objMail);}
						catch(Exception ex){MessageBox.Show("Beim Versenden der Email an \"" + objMail.To + "\" trat folgender Fehler auf:\n" + 
							ex.Message);}
						m_Doc = new ExportDocument(m_Doc.Filepath);
						// Lets the UI repaint the progress bar between sends.
						Application.DoEvents();
					}
				}
				// Restores the saved list on the reopened instance. UpdatePCD below then replaces
				// its value with the full recipient list anyway.
				if(recp != null)
					m_Doc.CustomProperties["Receivers"] = recp;
			}

			Application.DoEvents();
			objMail = null;
			pbMails.Value = 0;
			// Database records are written only after all sends have been attempted, whether or
			// not individual sends failed.
			WriteOffice();
			UpdatePCD();
		}

		// PCD um diese Empfänger ergänzen, falls es kein CustomInformation-Feature gibt
		// wird es erstellt
		private void UpdatePCD()
		{
			if(m_Doc == null)
				return;
			// Absender
			if(m_Doc.CustomProperties["Sender"] != null)
				m_Doc.CustomProperties["Sender"].Value = m_Editor;
			else
				m_Doc.CustomProperties.Add("Sender", "Absender", m_Editor, true, "Absender");
			// Empfänger
			CustomerMemberCollection cmc = new CustomerMemberCollection();
			// Members and lbRec hold the same keys, so indexing the list by position covers every
			// member. Each member's flags are reset to "not yet checked/permitted" and its stored
			// login is applied.
			for(int i=0;i<Members.Count;i++)
			{
				CustomerMember Mem = (CustomerMember)Members[lbRec.Items[i].ToString()];
				Mem.CanCheck = ckbCheck.Checked;
				Mem.CanPermit = ckbPermission.Checked;
				Mem.HasChecked = false;
				Mem.HasPermited = false;
				Mem.Username = ((string[])Logins[lbRec.Items[i].ToString()])[0];
				Mem.password = ((string[])Logins[lbRec.Items[i].ToString()])[1];
				cmc.Add(Mem);
			}
			// An existing Receivers property has its value replaced, otherwise the property is
			// created. This is unlike the send loop, which swaps in a whole new Property object.
			if(m_Doc.CustomProperties["Receivers"] != null)
				m_Doc.CustomProperties["Receivers"].Value = cmc;
			else
				m_Doc.CustomProperties.Add("Receivers", "Empfänger", cmc, true, "Empfänger");
		}

		// Liefert XML für Setzen der Empfänger
		private string XMLFromMember(CustomerMember Mem, string NodeName)
		{
			// Builds one element per field, each named NodeName. Every element carries the value
			// and its source table and column, and hidden fields get Display="false". Username and
			// password come from Logins, so the member's email must already be registered there.
			string Xml = "<" + NodeName + " Name=\"Name\" Value=\"" + Mem.Surname + 
				"\" Table=\"CIS_CUSTOMER_MEMBER\" Field=\"SURNAME\" DisplayText=\"Name\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Vorname\" Value=\"" + Mem.FirstName + 
				"\" Table=\"CIS_CUSTOMER_MEMBER\" Field=\"FIRSTNAME\" DisplayText=\"Vorname\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Telefon\" Value=\"" + Mem.ContactData.Phone + 
				"\" Table=\"CIS_CUSTOMER_MEMBER\" Field=\"FIRSTNAME\" DisplayText=\"Telefon\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Email\" Value=\"" + Mem.ContactData.Email + 
				"\" Table=\"CIS_CUSTOMER_MEMBER\" Field=\"EMAIL\" DisplayText=\"Email\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"FAX\" Value=\"" + Mem.ContactData.Fax + 
				"\" Table=\"CIS_CUSTOMER_MEMBER\" Field=\"FAX\" DisplayText=\"FAX\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Firma\" Value=\"" + Mem.CustomerMainInformations.Name + 
				"\" Table=\"CIS_CUSTOMER\" Field=\"NAME\" DisplayText=\"Firma\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Strasse\" Value=\"" + Mem.CustomerMainInformations.Address + 
				"\" Table=\"CIS_CUSTOMER\" Field=\"ADDRESS\" DisplayText=\"Strasse\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Postleitzahl\" Value=\"" + Mem.CustomerMainInformations.ZIP + 
				"\" Table=\"CIS_CUSTOMER\" Field=\"ZIP\" DisplayText=\"Postleitzahl\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Stadt\" Value=\"" + Mem.CustomerMainInformations.City + 
				"\" Table=\"CIS_CUSTOMER\" Field=\"CITY\" DisplayText=\"Stadt\" Display=\"true\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"CMEMBER_ID\" Value=\"" + Mem.ID + 
				"\" Table=\"CIS_CUSTOMER_MEMBER\" Field=\"ID\" DisplayText=\"\" Display=\"false\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"CUSTOMER_ID\" Value=\"" + Mem.CustomerID + 
				"\" Table=\"CIS_CUSTOMER\" Field=\"ID\" DisplayText=\"\" Display=\"false\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Username\" Value=\"" + ((string[])Logins[Mem.ContactData.Email])[0] + 
				"\" Table=\"CIS_SITE_LOGIN\" Field=\"USERNAME\" DisplayText=\"\" Display=\"false\" />" + Environment.NewLine;
			Xml += "<" + NodeName + " Name=\"Password\" Value=\"" + ((string[])Logins[Mem.ContactData.Email])[1] + 
				"\" Table=\"CIS_SITE_LOGIN\" Field=\"PASSWORD\" DisplayText=\"\" Display=\"false\" />" + Environment.NewLine;
			// Check and Permission elements are added only for the node name "ReceiverProperty"
			// and only when their box is checked; their Display attribute is "True" or "False"
			// after ckbSendSingleFile.
			if(ckbCheck.Checked && NodeName == "ReceiverProperty")
				Xml += "<" + NodeName + " Name=\"Check\" Value=\"false\" Table=\"\" Field=\"\" DisplayText=\"Geprüft\" " + 
					"Display=\"" + ckbSendSingleFile.Checked.ToString() + "\" />" + Environment.NewLine;
			if(ckbPermission.Checked && NodeName == "ReceiverProperty")
				Xml += "<" + NodeName + " Name=\"Permission\" Value=\"false\" Table=\"\" Field=\"\" DisplayText=\"Genehmigt\" " + 
					"Display=\"" + ckbSendSingleFile.Checked.ToString() + "\" />" + Environment.NewLine; 
			return Xml;
		}

		// Membereigenes Passwort ermittelnd
		private string GetMemberPassword(CustomerMember Mem)
		{
			// The CIS_SITE_LOGIN password wins. The PWD column of the member row is read only when
			// that is missing, null or empty, and an empty string means neither source had one.
			SqlConnection Con = new SqlConnection(new Connector().ConnStringSQL("CIS"));
			SqlCommand Com = new SqlCommand("", Con);
			SqlDataReader Reader;
			string Password = "";

			// Passwort aus Login auslesen
			Com.CommandText = "SELECT PASSWORD FROM CIS_SITE_LOGIN WHERE CUSTOMER_MEMBER_ID = " + Mem.ID;
			Con.Open();
			Reader = Com.ExecuteReader();
			if(Reader.HasRows)
			{
				Reader.Read();
				if(!Reader.IsDBNull(0))
					Password = Reader[0].ToString();
			}
			Reader.Close();
			// ggf. alten Login auslesen
			if(Password.Length == 0)
			{
				Com.CommandText = "SELECT PWD FROM CIS_CUSTOMER_MEMBER WHERE ID = " + Mem.ID;
				Reader = Com.ExecuteReader();
				if(Reader.HasRows)
				{
					Reader.Read();
					if(!Reader.IsDBNull(0))
						Password = Reader[0].ToString();
				}
				Reader.Close();
			}
			Con.Close();
			return Password;
		}

		// Username zu Mitarbeiter auslesen
		private string GetMemberUsername(CustomerMember Mem)
		{
			// Same two-step lookup as GetMemberPassword, using USERNAME first and then the member
			// row's UID column.
			SqlConnection Con = new SqlConnection(new Connector().ConnStringSQL("CIS"));
			SqlCommand Com = new SqlCommand("", Con);
			SqlDataReader Reader;
			string Username = "";

			// Username aus Login auslesen
			Com.CommandText = "SELECT USERNAME FROM CIS_SITE_LOGIN WHERE CUSTOMER_MEMBER_ID = " + Mem.ID;
			Con.Open();
			Reader = Com.ExecuteReader();
			if(Reader.HasRows)
			{
				Reader.Read();
				if(!Reader.IsDBNull(0))
					Username = Reader[0].ToString();
			}
			Reader.Close();
			// ggf. alten Login auslesen
			if(Username.Length == 0)
			{
				Com.CommandText = "SELECT UID FROM CIS_CUSTOMER_MEMBER WHERE ID = " + Mem.ID;
				Reader = Com.ExecuteReader();
				if(Reader.HasRows)
				{
					Reader.Read();
					if(!Reader.IsDBNull(0))
						Username = Reader[0].ToString();
				}
				Reader.Close();
			}
			Con.Close();
			return Username;
		}

		// Einträge im CIS-Office zu diesem Vorgang durchführen
		private void WriteOffice()
		{
			pbMails.Text = "Schreibe Office Eintrag";
			pbMails.Value = 0;
			// The maximum matches the increments below, 3 ID queries, the mail insert, one step
			// after the allocator loop, and one per recipient in each of the two loops. With 2
			// recipients that is 5 + 4 = 9.
			pbMails.Maximum = 5 + lbRec.Items.Count * 2;
			// New IDs are MAX(ID) + 1 of each table, or 0 when the table is empty. If
			// CIS_PO_EMAILS holds at most 41, the new mail gets ID 42.
			int EmailId = 0;
			int MailAllocId = 0;
			int ObjektId = 0;
			int TodoID = 0;
			int TodoMemID = 0;

			SqlConnection Con = new SqlConnection(new Connector().ConnStringSQL("CIS"));
			SqlCommand Com = new SqlCommand("", Con);
			SqlDataReader Read;

			// Eindeutige IDs ermitteln
			// ID für Eigenschaft Tabelle
			Com.CommandText = "SELECT MAX(ID) FROM CIS_PO_EMAILS";
			Con.Open();
			Read = Com.ExecuteReader();
			if(Read.HasRows)
			{
				Read.Read();
				if(!Read.IsDBNull(0))
					EmailId = Convert.ToInt32(Read[0]) + 1;
			}
			Read.Close();
			pbMails.Value++;

			// Hilfstabellen IDs
			Com.CommandText = "SELECT MAX(ID) FROM CIS_PO_EMAILS_ALLOCATOR";
			Read = Com.ExecuteReader();
			if(Read.HasRows)
			{
				Read.Read();
				if(!Read.IsDBNull(0))
					MailAllocId = Convert.ToInt32(Read[0]) + 1;
			}
			Read.Close();
			pbMails.Value++;

			// Dateiliste Tabelle
			Com.CommandText = "SELECT MAX(ID) FROM ADM_PO_CONTAINER";
			Read = Com.ExecuteReader();
			if(Read.HasRows)
			{
				Read.Read();
				if(!Read.IsDBNull(0))
					ObjektId = Convert.ToInt32(Read[0]);
			}
			Con.Close();
			pbMails.Value++;

			SqlCommand cmd = Com;
			// Emaileigendatensätze
			cmd.CommandText = "INSERT INTO " + 
				"CIS_PO_EMAILS (ID,ATTACHMENTS,SEND_DATE,ENTRY_DATE,SUBJECT,MESSAGE, " +
				"SENDER_ID, RECIPIENT_ID, ENTRY_FROM_ID) " +
				"VALUES (" + EmailId + ",''," +
				"'" + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + 
				"','" + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + 
				"',@Subject,@Message" + 
				"," + m_Editor.ID + "," + (lbRec.Items.Count > 0 ? ((CustomerMember)Members[lbRec.Items[0]]).ID.ToString() : "NULL") + "," + m_Editor.ID + ")";
			cmd.Parameters.Add(new SqlParameter("@Subject", txtTitle.Text));
			cmd.Parameters.Add(new SqlParameter("@Message", txtText.Text));
			Con.Open();
			cmd.ExecuteNonQuery();
			Con.Close();
			// Parameters are cleared because the same command object is reused for the plain-text
			// inserts that follow.
			cmd.Parameters.Clear();
			pbMails.Value++;

			// Dateianhänge
			// Objektdateinamen/-pfade einspeichern
			string[] Filenames = new string[1];
			Filenames[0] = m_Doc.Filepath;
			// Links the document's file path to the new mail row in the container table.
			OFile.PoContainer.Create_ContainerLinkage(Filenames, EmailId, "CIS_PO_EMAILS", m_Editor.ID);

			// Hilftabelle Emails-Mitarbeiter
			for(int i=0;i<lbRec.Items.Count;i++)
			{
				// Alle Emails als gesendet eintragen
				cmd.CommandText = "INSERT INTO CIS_PO_EMAILS_ALLOCATOR (ID, MESSAGE_ID, CUSTOMER_MEMBER_ID, FLAG_DISTRIBUTED) " +
					"VALUES (" + MailAllocId + "," + EmailId + "," + 
					((CustomerMember)Members[lbRec.Items[i]]).ID + ",'0')";
				Con.Open();
				cmd.ExecuteNonQuery();
				Con.Close();
				MailAllocId++;
				// Alle Emails als nicht gesendet eintragen
				cmd.CommandText = "INSERT INTO CIS_PO_EMAILS_ALLOCATOR (ID, MESSAGE_ID, CUSTOMER_MEMBER_ID, FLAG_DISTRIBUTED) " +
					"VALUES (" + MailAllocId + "," + EmailId + "," + 
					((CustomerMember)Members[lbRec.Items[i]]).ID + ",'1')";
				Con.Open();
				cmd.ExecuteNonQuery();
				Con.Close();
				MailAllocId++;
				pbMails.Value++;
			}
			pbMails.Value++;

			// Aufgabenliste ID einlesen
			Com.CommandText = "SELECT MAX(ID) FROM CIS_PO_TODO";
			Con.Open();
			Read = Com.ExecuteReader();
			if(Read.HasRows)
			{
				Read.Read();
				if(!Read.IsDBNull(0))
					TodoID = Convert.ToInt32(Read[0]) + 1;
			}
			Read.Close();
			Con.Close();

			// Aufgabenliste Einträge
			cmd.CommandText = "INSERT INTO CIS_PO_TODO " +
				"(ID, SUBJECT, ENTRY_DATE, ENTRY_BY) " +
				"VALUES (" + TodoID + ",'Ein PCD wurde an Sie versandt','" + 
				DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "'," + 
				m_Editor.ID + ")";
			Con.Open();
			cmd.ExecuteNonQuery();
			Con.Close();

			// ID der Hilfstabelle Aufgabenliste-Mitarbeiter auslesen
			Com.CommandText = "SELECT MAX(ID) FROM CIS_PO_TODO_MEMBER";
			Con.Open();
			Read = Com.ExecuteReader();
			if(Read.HasRows)
			{
				Read.Read();
				if(!Read.IsDBNull(0))
					TodoMemID = Convert.ToInt32(Read[0]) + 1;
			}
			Read.Close();
			Con.Close();

			// Hilfstabelle Aufgabenliste-Mitarbeiter Einträge
			for(int i=0;i<lbRec.Items.Count;i++)
			{
				cmd.CommandText = "INSERT INTO " +
					"CIS_PO_TODO_MEMBER (ID,CUSTOMER_MEMBER_ID,TODO_ID) VALUES (" +
					TodoMemID + "," + ((CustomerMember)Members[lbRec.Items[i]]).ID + "," + TodoID + ")";
				Con.Open();
				cmd.ExecuteNonQuery();
				Con.Close();
				TodoMemID++;
				pbMails.Value++;
			}
			pbMails.Value = 0;
			pbMails.Text = "Abgeschlossen";
		}
		
		// Wenn das Dokument nicht mehr benötigt wird, den Dateizugriff freigeben
		private void frmSendAsEmail_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Releases the file on every close path, OK, cancel, or the early close for an invalid
			// document.
			if(m_Doc != null)
				m_Doc.ReleaseDocument();
		}
		#endregion
	}
}
