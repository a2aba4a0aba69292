/*
 * A list of TRTreeNode objects built on CollectionBase, whose methods wrap the inner List with
 * TRTreeNode types and add overloads that create nodes from strings.
 */
using System;
using System.Collections;

namespace CalvoZo
{
	/// <summary>
	/// Summary description for TreeNodeCollection.
	/// </summary>
	[Serializable]
	public class TRTreeNodeCollection : CollectionBase
	{
		string[] Keys;

		public int Add(TRTreeNode item)
		{
			return List.Add(item);
		}

		public void Insert(int index, TRTreeNode item)
		{
			List.Insert(index, item);
		}

		public void Remove(TRTreeNode item)
		{
			List.Remove(item);
		}

		public bool Contains(TRTreeNode item)
		{
			return List.Contains(item);
		}

		public int IndexOf(TRTreeNode item)
		{
			return List.IndexOf(item);
		}

		public void CopyTo(TRTreeNode[] array, int index)
		{
			List.CopyTo(array, index);
		}

		public TRTreeNode this[int index]
		{
			get
			{
				return (TRTreeNode)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(string item)
		{
			return List.Add(new TRTreeNode(item));
		}

		public int[] Add(string[] items)
		{
			// Returns the index of each new node in input order. For example, ["a", "b"] added to
			// an empty collection gives [0, 1], and an empty array gives an empty result.
			int[] indexArray = new int[items.Length];
			for(int i = 0; i < items.Length; i++)
				indexArray[i] = Add(items[i]);
			return indexArray;
		}
	}
}
