/*
 * Ordered list of CompoundStream objects with a name index. It raises StreamAdded on each add, so
 * the owning directory or document can set the stream's parent links. Removing a stream also
 * destroys it in the compound file, while Clear only empties the in-memory list.
 */
using System;
using System.Collections;

namespace CompoundDocumentAccess
{
	using System;
	using System.Collections;

	public class CompoundStreamCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Maps each non-empty name to the first stream added under it; later streams with the same
		/// name are kept in the list only.
		/// </summary>
		private System.Collections.Hashtable Keys = new Hashtable();
		public delegate void StreamAddedDelegate(CompoundStream Stream);
		public event StreamAddedDelegate StreamAdded;

		/// <summary>
		/// The item is indexed and appended before StreamAdded fires, so handlers already find it
		/// in the collection.
		/// </summary>
		internal int Add(CompoundStream item)
		{
			if (item.Name != null && item.Name != "" && !this.Keys.Contains(item.Name))
			{
				this.Keys.Add(item.Name, item);
			}
			int i = List.Add(item);

			//fire StreamAdded Event
			if (this.StreamAdded != null)
			{
				this.StreamAdded(item);
			}
			return i;
		}
		
		internal void Insert(int index, CompoundStream item)
		{
			if (item.Name != null && item.Name != "" && !this.Keys.Contains(item.Name))
			{
				this.Keys.Add(item.Name, item);
			}
			List.Insert(index, item);

			//fire StreamAdded Event
			if (this.StreamAdded != null)
			{
				this.StreamAdded(item);
			}
		}

		/// <summary>
		/// Destroys the element in storage first; if that throws, the collection is left unchanged.
		/// </summary>
		public void Remove(CompoundStream item)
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
		
		public bool Contains(CompoundStream item)
		{
			return List.Contains(item);
		}
		
		public int IndexOf(CompoundStream item)
		{
			return List.IndexOf(item);
		}
		
		public void CopyTo(CompoundStream[] array, int index)
		{
			List.CopyTo(array, index);
		}
		public CompoundStream this[int index] 
		{
			get 
			{
					return ((CompoundStream)List[index]);
			}
		}
	
		public CompoundStream this[string Name] 
		{
			get 
			{
				return GetStreamByName(Name);
			}
		}
	
		public new void Clear()
		{
			this.Keys.Clear();
			List.Clear();
		}
		
		/// <summary>
		/// Returns null when no stream with that exact name is indexed.
		/// </summary>
		public CompoundStream GetStreamByName(string Name)
		{
			if (this.Keys.Contains(Name))
			{
				return (CompoundStream)Keys[Name];
			}
			return null;
		}
		
	}
}
