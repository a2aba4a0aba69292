using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CompoundDocumentExport;

namespace PCDViewer
{
	/// <summary>
	/// MDI child that shows one document in a ucPCDViewer. Its caption is the document's path.
	/// </summary>
	public class frmDocument : System.Windows.Forms.Form
	{
		private PCDViewer.ucPCDViewer ucViewer;
		private System.ComponentModel.Container components = null;

		public frmDocument(ExportDocument Document)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Text = Document.Filepath;
			this.ucViewer.Initialize(Document);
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
			this.ucViewer = new PCDViewer.ucPCDViewer();
			this.SuspendLayout();
			// 
			// ucViewer
			// 
			this.ucViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucViewer.Location = new System.Drawing.Point(0, 0);
			this.ucViewer.Name = "ucViewer";
			this.ucViewer.Size = new System.Drawing.Size(736, 628);
			this.ucViewer.TabIndex = 0;
			// 
			// frmDocument
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(736, 628);
			this.Controls.Add(this.ucViewer);
			this.Name = "frmDocument";
			this.Closed += new System.EventHandler(this.frmDocument_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		public ucPCDViewer Viewer
		{
			get { return this.ucViewer; }
		}

		public ExportDocument Document
		{
			get { return this.ucViewer.Document; }
		}

		/// <summary>
		/// Selects the element at the path "folder/subfolder/file".
		/// </summary>
		public void FocusElement(string Path)
		{
			this.ucViewer.FocusElement(Path);
		}

		/// <summary>
		/// Reloads the document in the viewer, keeping the current filter.
		/// </summary>
		public void RefreshViewer()
		{
			this.ucViewer.Filter();
		}

		private void frmDocument_Closed(object sender, System.EventArgs e)
		{
			// the file is opened exclusively
			this.Document.ReleaseDocument();
		}
	}
}
