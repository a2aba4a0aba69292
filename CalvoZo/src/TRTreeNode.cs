using System;

namespace CalvoZo
{
    /// <summary>
    /// TRTreeNode class for using Generic Tree
    /// </summary>
    [Serializable]
    public class TRTreeNode
    {
        /// <summary>
        /// Constructor of TRTreeNode
        /// </summary>
        public TRTreeNode() 
        {
            m_Text = "";
            // Tag starts as a new plain object rather than null.
            m_Tag = new Object();
            m_Checked = false;
            // Every node begins with its own empty child collection. Because Nodes is a public
            // field, callers can replace it. Binary serialization of a node also requires
            // TRTreeNodeCollection to be serializable.
            Nodes = new TRTreeNodeCollection();
        }

        /// <summary>
        /// Constructor of TRTreeNode
        /// </summary>
        /// <param name="Text">TRTreeNode Text</param>
        public TRTreeNode(string Text)
        {
            m_Text = Text;
            m_Tag = new Object(); 
            m_Checked = false;
            Nodes = new TRTreeNodeCollection();
        }

        /// <summary>
        /// Stores text of the tree node
        /// </summary>
        private string m_Text;

        /// <summary>
        /// Text of the tree node
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        /// <summary>
        /// Stores tag object of the tree node
        /// </summary>
        private object m_Tag;

        /// <summary>
        /// Tag object of the tree node
        /// </summary>
        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Stores boolean specifying if the tree node is checked or not
        /// </summary>
        private bool m_Checked;

        /// <summary>
        /// Indicates that the tree node is checked or not
        /// </summary>
        public bool Checked
        {
            get { return m_Checked; }
            set { m_Checked = value; }
        }

        /// <summary>
        /// Collection of the children of this node
        /// </summary>
        public TRTreeNodeCollection Nodes;
    }
}
