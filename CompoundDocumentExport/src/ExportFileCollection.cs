/*
 * Holds ExportFile objects in list order with a Hashtable index keyed by Filename. FileAdded fires
 * after Add, after Insert, or when outside code calls RaiseAddEvent. Each stored or copied file
 * gets m_ParentCollection pointed at this collection, and removal calls the file's own Remove
 * first. The first file with a given Filename wins the index, and UpdateKeys rebuilds the index
 * when names change.
 */
using System;
using System.Collections;
using System.IO;

namespace CompoundDocumentExport
{
	/// <summary>
	/// This class stores ExportFile objects for export.
	/// Child of ExportDirectory
	/// </summary>
	public class ExportFileCollection  : System.Collections.CollectionBase
	{
		private Hashtable Keys = new Hashtable();


		public ExportFileCollection()
		{
		}


		public delegate void FileAddedDelegate(ExportFile File);
		public event FileAddedDelegate FileAdded;


		internal int Add(ExportFile item)
		{
			// Files with a null or empty name stay in the list, but the string indexer can't find
			// them and returns null.
			if(item.Filename!=null  && item.Filename!=""  && !Keys.Contains(item.Filename))
			{
				Keys.Add(item.Filename, item);
			}
			int ResultValue = List.Add(item);
			item.m_ParentCollection = this;

			if(FileAdded != null)
				FileAdded(item);

			return ResultValue;
		}

		internal void Insert(int index, ExportFile item)
		{
			if(item.Filename!=null  && item.Filename!=""  && !Keys.Contains(item.Filename))
			{
				Keys.Add(item.Filename, item);
			}
			List.Insert(index, item);
			item.m_ParentCollection = this;
			if(FileAdded != null)
				FileAdded(item);
		}

		internal void Remove(ExportFile item)
		{
			if(item.Filename!=null  && item.Filename!=""  && Keys[item.Filename] == item)
			{
				Keys.Remove(item.Filename);
			}
			item.Remove();
			List.Remove(item);
		}

		internal void RemoveAt(int Index)
		{
			Remove(this[Index]);
		}
		
		
		
		public bool Contains(ExportFile item)
		{
			return List.Contains(item);
		}
		
		public int IndexOf(ExportFile item)
		{ 
			return List.IndexOf(item);
		}

		public void CopyTo(ExportFile[] array, int index)
		{
			List.CopyTo(array, index);
			for(int x=index; x<index+Count; x++)
				array[x].m_ParentCollection = this;
		}


		public ExportFile this[int index]
		{
			get
			{
				return (ExportFile)List[index];
			}
		}

		public ExportFile this[string Filename]
		{
			get
			{
				return GetFileByFilename(Filename);
			}
		}


		public new void Clear()
		{
			Keys.Clear();
			List.Clear();
		}




		/// <summary>
		/// Clears and refills the index by walking the list from position 0, so with duplicate
		/// Filenames the file at the lowest position ends up indexed.
		/// </summary>
		internal void UpdateKeys()
		{
			Keys.Clear();
			for(int x=0; x<this.Count; x++)
			{
				if(this[x].Filename!=null  && this[x].Filename!=""  && !Keys.Contains(this[x].Filename))
				{
					Keys.Add(this[x].Filename, this[x]);
				}
			}
		}

		public ExportFile GetFileByFilename(string Filename)
		{
			if(Keys.Contains(Filename))
				return (ExportFile)Keys[Filename];
			return null;
		}

		/// <summary>
		/// Raises FileAdded without touching the list, for a file that was not added through Add or
		/// Insert.
		/// </summary>
		public void RaiseAddEvent(ExportFile File)
		{
			if(FileAdded != null)
				FileAdded(File);		
		}
	}
	
}
