/*
 * A dialog for one text variable. InitForm must run before the dialog is shown: it stores the OLE
 * DB connection string, the ID and the new/existing mode that saving and deleting rely on, and it
 * loads an existing row. Saving and deleting go through TextOnDemand.ExecuteSQL with positional ?
 * parameters, where a return of 0 counts as success. The events are raised only on success.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

namespace TextOnDemand
{
	/// <summary>
	/// Edits one row of CIS_TEXT_VARIABLES (name, table, field). Saving a new variable raises
	/// SendNewVarText(new ID, name), saving an existing one SendVarText(ID, name), and deleting it
	/// SendVarText(-1, "").
	/// </summary>
	public class frmEditVar : System.Windows.Forms.Form
	{
		/// <summary>
		/// Both events pass (ID, name), and m_IsNew decides which one fires.
		/// </summary>
		public event VarHnd SendNewVarText;
		public event VarHnd SendVarText;

		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtTable;
		private System.Windows.Forms.TextBox txtField;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// These defaults describe a new variable, and InitForm overwrites all three.
		/// </summary>
		internal string m_Connection = "";
		internal int    m_VarID = -1;
		internal bool   m_IsNew = true;

		public frmEditVar()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Lays out three label and box pairs 28 pixels apart, each box limited to 100 characters.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtName   = new System.Windows.Forms.TextBox();
			this.txtTable  = new System.Windows.Forms.TextBox();
			this.txtField  = new System.Windows.Forms.TextBox();
			this.btnSave   = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			string[] labels = { "Variable:", "Tabelle:", "Feld:" };
			TextBox[] boxes = { this.txtName, this.txtTable, this.txtField };
			for (int i = 0; i < boxes.Length; i++)
			{
				Label label = new Label();
				label.Text = labels[i];
				label.SetBounds(10, 13 + i * 28, 70, 20);
				boxes[i].SetBounds(80, 10 + i * 28, 250, 20);
				boxes[i].MaxLength = 100;
				this.Controls.Add(label);
				this.Controls.Add(boxes[i]);
			}
			this.btnSave.Text = "Speichern";
			this.btnSave.SetBounds(80, 96, 80, 23);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnDelete.Text = "Löschen";
			this.btnDelete.SetBounds(165, 96, 80, 23);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(250, 96, 80, 23);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnCancel);
			this.AcceptButton = this.btnSave;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(345, 130);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Variable bearbeiten";
		}

		/// <summary>
		/// conString: OLE DB string of the database; varID: the variable to edit (isNew false), or
		/// -1 for a new one (isNew true).
		/// </summary>
		public void InitForm(string conString, int varID, bool isNew)
		{
			m_Connection = conString;
			m_VarID      = varID;
			m_IsNew      = isNew;
			// A new variable has no row yet, so Löschen is disabled.
			btnDelete.Enabled = !isNew;
			if (isNew)
			{
				this.Text = "Neue Variable";
				return;
			}

			OleDbConnection objCon = new OleDbConnection(m_Connection);
			OleDbCommand objCommand = new OleDbCommand("SELECT VARIABLE_NAME, TABLE_NAME, FIELD_NAME FROM CIS_TEXT_VARIABLES WHERE ID = ?", objCon);
			// OLE DB binds parameters by position and not by name, so "@id" only labels the single
			// ?.
			objCommand.Parameters.AddWithValue("@id", varID);
			objCommand.Connection.Open();
			try
			{
				OleDbDataReader objReader = objCommand.ExecuteReader();
				// With no matching row the boxes stay empty. With several matching rows, the last
				// one read wins.
				while (objReader.Read())
				{
					txtName.Text  = objReader["VARIABLE_NAME"].ToString();
					txtTable.Text = objReader["TABLE_NAME"].ToString();
					txtField.Text = objReader["FIELD_NAME"].ToString();
				}
			}
			finally
			{
				// The finally closes the connection even when reading throws.
				objCommand.Connection.Close();
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			TextOnDemand td = new TextOnDemand(m_Connection);
			int intRet;
			if (m_IsNew)
			{
				// The new ID is the highest existing ID plus one, so 41 gives 42. m_VarID is set
				// before the insert so that the event below reports the new ID.
				m_VarID = td.GetMaxID("CIS_TEXT_VARIABLES", "ID") + 1;
				intRet  = td.ExecuteSQL("INSERT INTO CIS_TEXT_VARIABLES(ID, VARIABLE_NAME, TABLE_NAME, FIELD_NAME) VALUES(?, ?, ?, ?)", new object[] { m_VarID, txtName.Text, txtTable.Text, txtField.Text });
			}
			else
			{
				// The values must follow the order of the ? marks, so the ID comes last here.
				intRet = td.ExecuteSQL("UPDATE CIS_TEXT_VARIABLES SET VARIABLE_NAME = ?, TABLE_NAME = ?, FIELD_NAME = ? WHERE ID = ?", new object[] { txtName.Text, txtTable.Text, txtField.Text, m_VarID });
			}
			if (intRet != 0)
			{
				MessageBox.Show("Speichern fehlgeschlagen!", "Text on demand", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			VarHnd handler = m_IsNew ? SendNewVarText : SendVarText;
			if (handler != null)
			{
				handler(m_VarID, txtName.Text);
			}
			// Setting DialogResult closes the modal dialog and returns OK from ShowDialog.
			DialogResult = DialogResult.OK;
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			string strMsg = "Wollen Sie die Variable wirklich löschen?";
			strMsg += "\nDiese Aktion kann nicht rückgängig gemacht werden!";
			// The message box offers only Yes and No, so only No stops the delete.
			if (MessageBox.Show(strMsg, "Text on demand", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}

			if (new TextOnDemand(m_Connection).ExecuteSQL("DELETE FROM CIS_TEXT_VARIABLES WHERE ID = ?", new object[] { m_VarID }) == 0 && SendVarText != null)
			{
				// An ID of -1 with an empty name tells the listener the variable is gone. The
				// dialog closes with OK even when the delete fails.
				SendVarText(-1, "");
			}
			DialogResult = DialogResult.OK;
		}
	}
}
