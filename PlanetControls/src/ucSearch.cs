/*
 * Collects four free-text criteria and hands them on as one SearchObject through the s_Searching
 * event, while the control itself runs no query. The button and, while set_InputConfirmation is
 * true, the Enter key in any of the four boxes both lead to btnSearch_Click.
 * init_ClearSearchFields empties the boxes for a new search.
 */
using System;
using System.Windows.Forms;

namespace plnMembersearch
{
	/// <summary>
	/// The search fields of the member search. "Suchen" (or Enter, with set_InputConfirmation)
	/// raises s_Searching with what the user typed. The other set_* values are the designer's
	/// settings of the extended search, which this search does not offer; they are only kept.
	/// </summary>
	public class ucSearch : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Subscribers get a fresh SearchObject for each search.
		/// </summary>
		public delegate void s_SearchingDelegate(SearchObject _Search);
		public event s_SearchingDelegate s_Searching;

		private System.Windows.Forms.Label lblSurname;
		private System.Windows.Forms.TextBox txtSurname;
		private System.Windows.Forms.Label lblFirstName;
		private System.Windows.Forms.TextBox txtFirstName;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.TextBox txtCompany;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Button btnSearch;

		public bool set_ErweitereSucheExpand { get; set; }
		public bool set_InputConfirmation { get; set; }
		public CheckState set_ICS { get; set; }
		public CheckState set_Mandant { get; set; }
		public CheckState set_Portal { get; set; }
		public CheckState set_Wartung { get; set; }

		public ucSearch()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblSurname = new System.Windows.Forms.Label();
			this.txtSurname = new System.Windows.Forms.TextBox();
			this.lblFirstName = new System.Windows.Forms.Label();
			this.txtFirstName = new System.Windows.Forms.TextBox();
			this.lblCompany = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblSurname.Text = "Name";
			this.lblSurname.SetBounds(4, 4, 200, 16);
			this.txtSurname.Name = "txtSurname";
			this.txtSurname.SetBounds(4, 20, 200, 20);
			this.lblFirstName.Text = "Vorname";
			this.lblFirstName.SetBounds(4, 44, 200, 16);
			this.txtFirstName.Name = "txtFirstName";
			this.txtFirstName.SetBounds(4, 60, 200, 20);
			this.lblCompany.Text = "Firma";
			this.lblCompany.SetBounds(4, 84, 200, 16);
			this.txtCompany.Name = "txtCompany";
			this.txtCompany.SetBounds(4, 100, 200, 20);
			this.lblEmail.Text = "E-Mail";
			this.lblEmail.SetBounds(4, 124, 200, 16);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.SetBounds(4, 140, 200, 20);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Text = "Suchen";
			this.btnSearch.SetBounds(129, 168, 75, 23);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.txtSurname.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
			this.txtFirstName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
			this.txtCompany.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
			this.txtEmail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lblSurname, this.txtSurname, this.lblFirstName, this.txtFirstName,
				this.lblCompany, this.txtCompany, this.lblEmail, this.txtEmail, this.btnSearch});
			this.Name = "ucSearch";
			this.Size = new System.Drawing.Size(212, 484);
			this.ResumeLayout(false);
		}

		// Suchfelder leeren
		public void init_ClearSearchFields()
		{
			txtSurname.Text = "";
			txtFirstName.Text = "";
			txtCompany.Text = "";
			txtEmail.Text = "";
		}

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			SearchObject Search = new SearchObject();
			// Each value is trimmed, so "  Meier " becomes "Meier" and a box holding only spaces
			// yields an empty string.
			Search.Surname = txtSurname.Text.Trim();
			Search.FirstName = txtFirstName.Text.Trim();
			Search.Company = txtCompany.Text.Trim();
			Search.Email = txtEmail.Text.Trim();
			// The null check keeps a click with no subscriber from throwing a
			// NullReferenceException.
			if(s_Searching != null)
				s_Searching(Search);
		}

		private void txt_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter starts a search only while set_InputConfirmation is true. Passing the
			// KeyEventArgs on works because btnSearch_Click reads neither argument.
			if(set_InputConfirmation && e.KeyCode == Keys.Enter)
				btnSearch_Click(sender, e);
		}
	}
}
