/*
 * Keeps AdditionalProperty items in list order and also indexes them by name in a hashtable, so a
 * lookup by name needs no scan. Only the first item added under a given non-empty name is indexed;
 * later items with that name, and items with a null or empty name, are listed but can only be
 * reached by position.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace CompoundDocumentExport
{
	[Serializable()]
	public class AdditionalPropertyCollection : CollectionBase
	{
		private Hashtable Keys   = new Hashtable();
		
		#region Add
		public int Add(AdditionalProperty item)
		{
			if(item.Name != null && item.Name != "" && !Keys.Contains(item.Name))
			{
				Keys.Add(item.Name, item);
			}
			int intPos = List.Add(item);

			return intPos;
		}
		
		public int Add(string Name, object Value)
		{
			return Add(new AdditionalProperty(Name, Value));
		}
		#endregion
		
		#region Insert
		public void Insert(int index, AdditionalProperty item)
		{
			if(item.Name != null && item.Name != "" && !Keys.Contains(item.Name))
			{
				Keys.Add(item.Name, item);
			}

			List.Insert(index, item);
		}
		#endregion

		#region Remove
		public void Remove(AdditionalProperty item)
		{
			if(item.Name != null && item.Name != "" && Keys.Contains(item.Name))
			{
				Keys.Remove(item.Name);
			}
			List.Remove(item);
		}
		/// <summary>
		/// Goes through Remove so the name index is updated along with the list.
		/// </summary>
		public void RemoveAt(int Index)
		{
			Remove(this[Index]);
		}
		#endregion

		#region Contains
		public bool Contains(AdditionalProperty item)
		{
			return List.Contains(item);
		}

		#endregion

		#region IndexOf
		public int IndexOf(AdditionalProperty item)
		{
			return List.IndexOf(item);
		}
		#endregion	

		#region CopyTo
		public void CopyTo(AdditionalProperty[] array, int index)
		{
			List.CopyTo(array, index);
		}
		#endregion

		#region Default Property

		public AdditionalProperty this[int index]
		{
			get { return (AdditionalProperty)List[index]; }
		}

		public AdditionalProperty this[string Name]
		{
			get
			{
				return GetPropertyByName(Name);
			}
		}

		#endregion

		#region Clear
		/// <summary>
		/// Hides the base Clear so the name index is emptied together with the list.
		/// </summary>
		public new void Clear()
		{
			Keys.Clear();
			List.Clear();
		}

		#endregion

		#region Get...By...
		/// <summary>
		/// Returns null when no item is indexed under the name.
		/// </summary>
		public AdditionalProperty GetPropertyByName(string Name)
		{
			if(Keys.Contains(Name))
			{
				return (AdditionalProperty)Keys[Name];
			}
			else
			{
				return null;
			}
		}
		#endregion

	}
}
