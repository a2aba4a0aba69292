/*
 * Keeps an ordered list of ExportDirectory objects and a Hashtable index from DisplayText to
 * directory, and raises DirectoryAdded after each Add or Insert. Adding, inserting and copying
 * point each directory's m_ParentCollection at this collection. Removal calls the directory's own
 * Remove before the directory leaves the list. The index keeps only the first directory for a
 * given DisplayText, and UpdateKeys rebuilds it from list order after names change.
 */
using System;
using System.Collections;
using System.IO;

namespace CompoundDocumentExport
{
	/// <summary>
	/// This class stores ExportDirectory objects for export.
	/// </summary>
	public class ExportDirectoryCollection  : System.Collections.CollectionBase
	{
		private Hashtable Keys = new Hashtable();


		public ExportDirectoryCollection()
		{
		}


		public delegate void DirectoryAddedDelegate(ExportDirectory Directory);
		public event DirectoryAddedDelegate DirectoryAdded;


		internal int Add(ExportDirectory item)
		{
			// A null or empty DisplayText keeps the directory out of the index. With a duplicate
			// text the earlier entry stays, so lookup by text returns the first one added.
			if(item.DisplayText!=null  && item.DisplayText!=""  && !Keys.Contains(item.DisplayText))
			{
				Keys.Add(item.DisplayText, item);
			}
			int ResultValue = List.Add(item);
			item.m_ParentCollection = this;

			if(DirectoryAdded != null)
				DirectoryAdded(item);

			return ResultValue;
		}

		internal void Insert(int index, ExportDirectory item)
		{
			if(item.DisplayText!=null  && item.DisplayText!=""  && !Keys.Contains(item.DisplayText))
			{
				Keys.Add(item.DisplayText, item);
			}
			List.Insert(index, item);
			item.m_ParentCollection = this;
			if(DirectoryAdded != null)
				DirectoryAdded(item);
		}

		internal void Remove(ExportDirectory item)
		{
			// The key is dropped only when it points at this very item, so removing a later
			// duplicate leaves the first one findable.
			if(item.DisplayText!=null  && item.DisplayText!=""  && Keys[item.DisplayText] == item)
			{
				Keys.Remove(item.DisplayText);
			}
			item.Remove();
			List.Remove(item);
		}

		internal void RemoveAt(int Index)
		{
			Remove(this[Index]);
		}
		
		
		
		public bool Contains(ExportDirectory item)
		{
			return List.Contains(item);
		}
		
		public int IndexOf(ExportDirectory item)
		{ 
			return List.IndexOf(item);
		}

		public void CopyTo(ExportDirectory[] array, int index)
		{
			List.CopyTo(array, index);
			// Only the copied range, from index to index+Count-1, gets its parent set.
			for(int x=index; x<index+Count; x++)
				array[x].m_ParentCollection = this;
		}


		public ExportDirectory this[int index]
		{
			get
			{
				return (ExportDirectory)List[index];
			}
		}

		public ExportDirectory this[string DisplayText]
		{
			get
			{
				return GetDirectoryByDisplayText(DisplayText);
			}
		}


		public new void Clear()
		{
			Keys.Clear();
			List.Clear();
		}




		internal void UpdateKeys()
		{
			Keys.Clear();
			for(int x=0; x<this.Count; x++)
			{
				if(this[x].DisplayText!=null  && this[x].DisplayText!=""  && !Keys.Contains(this[x].DisplayText))
				{
					Keys.Add(this[x].DisplayText, this[x]);
				}
			}
		}

		public ExportDirectory GetDirectoryByDisplayText(string DisplayText)
		{
			if(Keys.Contains(DisplayText))
				return (ExportDirectory)Keys[DisplayText];
			return null;
		}
	}
	
}
