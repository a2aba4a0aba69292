/*
 * Builds generic trees in which every node is itself a tree: a GenericTreeNode carries one Data
 * value and its children in Nodes, so a tree nests to any depth.
 */
using System.Collections.Generic;

namespace CalvoZo.Tree
{
    public abstract class GenericTreeBase<T>
    {
        private List<GenericTreeNode<T>> m_Nodes = new List<GenericTreeNode<T>>();
        public List<GenericTreeNode<T>> Nodes {
            get { return m_Nodes; }
            // Only code in this assembly can swap the whole list; others change its contents.
            internal set { m_Nodes = value; }
        }
    }

    /// <summary>
    /// A udt for derived trees
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class GenericTreeNode<T> : GenericTreeBase<T>
    {
        private T m_Data;

        public GenericTreeNode(T data)
        {
            m_Data = data;
        }
        public T Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

    }

}
