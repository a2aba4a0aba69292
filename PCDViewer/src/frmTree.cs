using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvoZo;


namespace PCDViewer
{
    public class frmTree : Form
    {
        internal System.Windows.Forms.TreeView tvMain;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Initializes a new instance of the Form.
        /// </summary>
        public frmTree()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Dispose variables.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.tvMain = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // tvMain
            // 
            this.tvMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvMain.ImageIndex = -1;
            this.tvMain.Location = new System.Drawing.Point(0, 0);
            this.tvMain.Name = "tvMain";
            this.tvMain.SelectedImageIndex = -1;
            this.tvMain.Size = new System.Drawing.Size(292, 273);
            this.tvMain.TabIndex = 0;
            this.tvMain.DoubleClick += new System.EventHandler(this.tvMain_DoubleClick);
            // 
            // frmTree
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.tvMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmTree";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Baumauswahl";
            this.Closed += new System.EventHandler(this.frmTree_Closed);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Initializes a new Tree with the specified Nodes.
        /// </summary>
        /// <param name="Tree">The Tree object that contains the nodes.</param>
        public void Initialize(TRTree Tree)
        {
            this.tvMain.Nodes.Clear();

            TreeNode EmptyNode = new TreeNode("Nicht zugewiesen");
            EmptyNode.Tag = -1;
            this.tvMain.Nodes.Add(EmptyNode);

            for (int i = 0; i < Tree.Nodes.Count; i++) 
            {
                TreeNode TN = new TreeNode(Tree.Nodes[i].Text);
                TN.Tag = Tree.Nodes[i].Tag;
                AddSubNodes(Tree.Nodes[i], TN);
                this.tvMain.Nodes.Add(TN);
            }
        }
        /// <summary>
        /// Adds Nodes to a specified Parent.
        /// </summary>
        /// <param name="Node">The Node that contains the Node(s).</param>
        /// <param name="Parent">The Parent that needs the Node(s).</param>
        private void AddSubNodes(TRTreeNode Node, TreeNode Parent)
        {
            for (int i = 0; i < Node.Nodes.Count; i++)
            {
                TreeNode TN = new TreeNode(Node.Nodes[i].Text);
                TN.Tag = Node.Nodes[i].Tag;
                AddSubNodes(Node.Nodes[i], TN);
                Parent.Nodes.Add(TN);
            }
        }
        /// <summary>
        /// This event fires when the Tree is Double Clicked.
        /// </summary>
        /// <param name="sender">The object that fired this event.</param>
        /// <param name="e">The event data.</param>
        private void tvMain_DoubleClick(object sender, EventArgs e)
        {
            if (this.tvMain.SelectedNode != null) this.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Keeps the chosen node readable after the dialog: on Mono a tree forgets its selection
        /// when its window is destroyed, which closing the dialog does to the form's controls.
        /// </summary>
        private void frmTree_Closed(object sender, EventArgs e)
        {
            this.Controls.Remove(this.tvMain);
        }
        /// <summary>
        /// Gets the tags of the selected node and of all its sub nodes.
        /// </summary>
        /// <returns>Returns the collected tags.</returns>
        public object[] GetSelectedTags()
        {
            if (this.tvMain.SelectedNode == null) return new object[0];
            ArrayList AL = new ArrayList();
            AL.Add(this.tvMain.SelectedNode.Tag);
            GetSubTags(this.tvMain.SelectedNode, AL);
            object[] Result = new object[AL.Count];
            for (int i = 0; i < AL.Count; i++)
            {
                Result[i] = AL[i];
            }
            return Result;
        }
        /// <summary>
        /// Collects the tags of all sub nodes.
        /// </summary>
        /// <param name="TN">The node whose sub nodes are visited.</param>
        /// <param name="AL">The list the tags are added to.</param>
        private void GetSubTags(TreeNode TN, System.Collections.ArrayList AL)
        {
            for (int i = 0; i < TN.Nodes.Count; i++)
            {
                AL.Add(TN.Nodes[i].Tag);
                this.GetSubTags(TN.Nodes[i], AL);
            }
        }
    }
}
