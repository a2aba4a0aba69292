/*
 * Keeps an ordered list of CompoundDirectory objects together with a name index. It raises
 * DirectoryAdded whenever an item is added, so the owner can set that item's parent links. Adding
 * and inserting are internal, while removing also destroys the element in the compound file.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using CompoundDocumentAccess;

namespace CompoundDocumentAccess
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;

	public class CompoundDirectoryCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Name index holding the first item added under each non-empty name; later items with the
		/// same name are kept in the list only.
		/// </summary>
		private System.Collections.Hashtable Keys = new Hashtable();
		public delegate void DirectoryAddedDelegate(CompoundDirectory Directory);
		public event DirectoryAddedDelegate DirectoryAdded;

		internal int Add(CompoundDirectory item)
		{
			if (item.Name != null && item.Name != "" && !this.Keys.Contains(item.Name))
			{
				this.Keys.Add(item.Name, item);
			}
			int i = List.Add(item);

			//fire DirectoryAdded Event
			if (this.DirectoryAdded != null)
			{
				this.DirectoryAdded(item);
			}
			return i;
		}
		
		internal void Insert(int index, CompoundDirectory item)
		{
			if (item.Name != null && item.Name != "" && !this.Keys.Contains(item.Name))
			{
				this.Keys.Add(item.Name, item);
			}
			List.Insert(index, item);

			//fire DirectoryAdded Event
			if (this.DirectoryAdded != null)
			{
				this.DirectoryAdded(item);
			}
		}

		/// <summary>
		/// Destroys the element in its containing storage first, then drops it from the index and
		/// the list.
		/// </summary>
		public void Remove(CompoundDirectory item)
		{
			item.Remove();
			if (item.Name != null && item.Name != "" && this.Keys.Contains(item.Name))
			{
				this.Keys.Remove(item.Name);
			}
			List.Remove(item);

		}
		
		public void RemoveAt(int Index)
		{
			this.Remove(this[Index]);
		}
		
		public bool Contains(CompoundDirectory item)
		{
			return List.Contains(item);
		}
		
		public int IndexOf(CompoundDirectory item)
		{
			return List.IndexOf(item);
		}
		
		public void CopyTo(CompoundDirectory[] array, int index)
		{
			List.CopyTo(array, index);
		}
		public CompoundDirectory this[int index] 
		{
			get 
			{
					return ((CompoundDirectory)List[index]);
			}
		}
	
		public CompoundDirectory this[string Name] 
		{
			get 
			{
				return GetDirectoryByName(Name);
			}
		}
	
		/// <summary>
		/// Empties the in-memory collection only; the elements stay in the compound file.
		/// </summary>
		public new void Clear()
		{
			this.Keys.Clear();
			List.Clear();
		}
		
		/// <summary>
		/// Exact-name lookup through the index; returns null when the name is absent.
		/// </summary>
		public CompoundDirectory GetDirectoryByName(string Name)
		{
			if (this.Keys.Contains(Name))
			{
				return (CompoundDirectory)Keys[Name];
			}
			return null;
		}

		/// <summary>
		/// Releases the storage handles of every directory here and all their descendants,
		/// depth-first; the list itself is kept.
		/// </summary>
		internal void ReleaseAllObjects()
		{
			for (int i = 0; i < this.Count; i++)
			{
				this[i].Directories.ReleaseAllObjects();
				Marshal.ReleaseComObject(this[i].Storage);
			}
		}

	}
}
