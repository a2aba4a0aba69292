/*
 * Holds a tree of TRTreeNode items and counts the nodes at every depth by walking the child
 * collections recursively.
 */
using System;

namespace CalvoZo
{
    [Serializable]
    public class TRTree
    {
        private int m_NodeCount;

        public TRTreeNodeCollection Nodes;

        public TRTree()
        {
            this.Nodes = new TRTreeNodeCollection();
            this.m_NodeCount = 0;
        }

        public int GetNodeCount()
        {
            // Starts the total with the top-level count; GetSubNodeCount then adds each node's
            // children, so every node is counted exactly once.
            this.m_NodeCount = this.Nodes.Count;
            for (int i = 0; i < this.Nodes.Count; i++)
            {
                this.GetSubNodeCount(this.Nodes[i]);
            }
            return this.m_NodeCount;
        }

        private void GetSubNodeCount(TRTreeNode TN)
        {
            this.m_NodeCount += TN.Nodes.Count;
            for (int i = 0; i < TN.Nodes.Count; i++)
            {
                this.GetSubNodeCount(TN.Nodes[i]);
            }
        }
    }
}
