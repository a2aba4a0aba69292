/*
 * Keeps ExportDocument objects in an ordered list plus a hashtable index keyed by Filepath, so a
 * document can be fetched by position or by path. Add and Insert put every item in the list but
 * index it only when its path is non-empty and not yet indexed, then raise DocumentAdded. Remove
 * drops both the index entry and the list entry. The index is not updated when a document's
 * Filepath changes later; UpdateKeys rebuilds it.
 */
using System;
using System.Collections;
using System.IO;
using System.Data.SqlClient;

namespace CompoundDocumentExport
{
	public class ExportDocumentCollection : CollectionBase
	{
		public delegate void DocumentAddedDelegate(ExportDocument Document);
		public event DocumentAddedDelegate DocumentAdded;

		public int Add(ExportDocument item) 
		{
			// A second document with an already indexed path still joins the list, but path
			// lookups keep returning the first one.
			if(item.Filepath != null && item.Filepath!="" && !(Keys.Contains(item.Filepath))) 
			{
				Keys.Add(item.Filepath, item);
			}
			int p=List.Add(item);
			// Raised after the list insert, so handlers already see the item in the collection.
			if(DocumentAdded != null){DocumentAdded(item);}
			return p;
		}
	
		public void Insert(int index, ExportDocument item) 
		{
			if(item.Filepath != null && item.Filepath!="" && !(Keys.Contains(item.Filepath))) 
			{
				Keys.Add(item.Filepath, item);
			}
			List.Insert(index, item);
			if(DocumentAdded != null){DocumentAdded(item);}
		}
	
		public void Remove(ExportDocument item) 
		{
			// The key is removed by path alone, so if two documents share a path, removing either
			// leaves that path unindexed until UpdateKeys runs.
			if(item.Filepath != null && item.Filepath!="" && (Keys.Contains(item.Filepath))) 
			{
				Keys.Remove(item.Filepath);
			}
			List.Remove(item);
		}
	
		public void RemoveAt(int Index) 
		{
			Remove(this[Index]);
		}
	
		public bool Contains(ExportDocument item) 
		{
			return List.Contains(item);
		}
	
		public int IndexOf(ExportDocument item) 
		{
			return List.IndexOf(item);
		}
	
		public void CopyTo(ExportDocument[] array, int index) 
		{
			List.CopyTo(array, index);
		}
	
		public ExportDocument this[int index] 
		{
			get { return (ExportDocument) List[index]; }
		}

		public ExportDocument this[string Path]
		{
			get { return GetDocumentByPath(Path); }
		}

		public void Clear()
		{
			this.Keys.Clear();
			List.Clear();
		}

		/// <summary>
		/// Rebuilds the index in list order, so for duplicate paths the earliest document in the
		/// list wins.
		/// </summary>
		public void UpdateKeys()
		{
			Keys.Clear();
			for (int i=0;i<this.Count;i++)
			{
				if(this[i].Filepath != null && this[i].Filepath!="" && !(Keys.Contains(this[i].Filepath)))
				{
					Keys.Add(this[i].Filepath, this[i]);
				}
			}
		}

		private Hashtable Keys = new Hashtable();
	
		/// <summary>
		/// Gives null for an unknown path; a null Path makes Hashtable.Contains throw instead.
		/// </summary>
		public ExportDocument GetDocumentByPath(String Path) 
		{
			if(Keys.Contains(Path)) 
			{
				return (ExportDocument)Keys[Path];
			}
			else 
			{
				return null;
			}
		}
	}
}
