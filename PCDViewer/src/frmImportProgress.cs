using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PCDViewer
{
	/// <summary>
	/// Shows the progress of an import: the current file and all files.
	/// </summary>
	public class frmImportProgress : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label lblText;
		public System.Windows.Forms.ProgressBar pbProgress;
		public System.Windows.Forms.ProgressBar pbProgressOverall;
		private System.ComponentModel.Container components = null;

		public frmImportProgress()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.lblText = new System.Windows.Forms.Label();
			this.pbProgress = new System.Windows.Forms.ProgressBar();
			this.pbProgressOverall = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblText
			// 
			this.lblText.Location = new System.Drawing.Point(8, 8);
			this.lblText.Name = "lblText";
			this.lblText.Size = new System.Drawing.Size(376, 16);
			this.lblText.TabIndex = 0;
			// 
			// pbProgress
			// 
			this.pbProgress.Location = new System.Drawing.Point(8, 28);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(376, 16);
			this.pbProgress.TabIndex = 1;
			// 
			// pbProgressOverall
			// 
			this.pbProgressOverall.Location = new System.Drawing.Point(8, 52);
			this.pbProgressOverall.Name = "pbProgressOverall";
			this.pbProgressOverall.Size = new System.Drawing.Size(376, 16);
			this.pbProgressOverall.TabIndex = 2;
			// 
			// frmImportProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 76);
			this.ControlBox = false;
			this.Controls.Add(this.pbProgressOverall);
			this.Controls.Add(this.pbProgress);
			this.Controls.Add(this.lblText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmImportProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Import";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
