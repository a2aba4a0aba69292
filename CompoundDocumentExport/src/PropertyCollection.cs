/*
 * Ordered, serializable list of Property objects with two Hashtable indexes: one by Name and one
 * by the string Category + "." + DisplayText. The collection subscribes to each item's
 * PropertyChanged while it holds the item. Both indexes are rebuilt when an item's Name,
 * DisplayText or Category changes or a slot is replaced. The collection raises its own
 * PropertyChanged after every add, insert, remove, replace, clear or item change. Lookups return
 * null when nothing matches, whereas the keyed setters throw.
 */
using System;
using System.Collections;
using System.IO;

namespace CompoundDocumentExport
{
	/// <summary>
	/// This class stores Property objects for export.
	/// </summary>
	[Serializable]
	public class PropertyCollection  : System.Collections.CollectionBase
	{
		[NonSerialized]
		private PropertyChangedDelegate ParentPropertyChanged = null;
		private Hashtable Keys = new Hashtable();
		private Hashtable DisplayTextCategory  = new Hashtable();


		public PropertyCollection()
		{
		}

		public PropertyCollection(CompoundDocumentAccess.CompoundStream BaseStream)
		{
			try{
				// Items are re-added one by one instead of using the deserialized object, so each
				// gets this collection's change handler and the indexes are built fresh. Any
				// failure, including a null result from Deserialize, is swallowed and keeps
				// whatever was added so far.
				PropertyCollection CParam = Deserialize(BaseStream.ContentBytes);
				for(int x=0; x<CParam.Count; x++)
				{
					this.Add(CParam[x]);
				}
			}
			catch{}
		}




		/// <summary>
		/// Subscribers are stored in a NonSerialized field, so a deserialized collection starts
		/// with none.
		/// </summary>
		public event PropertyChangedDelegate PropertyChanged
		{
			add
			{
				ParentPropertyChanged += value;
			}
			remove
			{
				ParentPropertyChanged -= value;
			}
		}

		public int Add(Property item)
		{
			if(item.Name!=null   && item.Name!=""  && !Keys.Contains(item.Name))
			{
				Keys.Add(item.Name, item);
			}
			// DisplayText and Category may be empty here but not null. For Category "Page" and
			// DisplayText "Title" the key is "Page.Title", and the first item with a given key
			// keeps it.
			if(item.DisplayText!=null && item.Category!=null  && !DisplayTextCategory.Contains(item.Category + "." + item.DisplayText))
			{
				DisplayTextCategory.Add(item.Category + "." + item.DisplayText, item);
			}
			// Remove and OnSetComplete take this handler off again; an item added twice is
			// subscribed twice.
			item.PropertyChanged +=new Property.PropertyChangedDelegate(item_PropertyChanged);
			int ResultValue = List.Add(item);
			if (ParentPropertyChanged != null)
				ParentPropertyChanged();
			return ResultValue;
		}

		public int Add(string Name, string DisplayText, object Value, bool Visible, string Category)
		{
			return Add(new Property(Name, DisplayText, Value, Visible, Category));
		}

		public void Insert(int index, Property item)
		{
			if(item.Name!=null   && item.Name!=""  && !Keys.Contains(item.Name))
			{
				Keys.Add(item.Name, item);
			}
			if(item.DisplayText!=null && item.Category!=null  && !DisplayTextCategory.Contains(item.Category + "." + item.DisplayText))
			{
				DisplayTextCategory.Add(item.Category + "." + item.DisplayText, item);
			}
			item.PropertyChanged +=new Property.PropertyChangedDelegate(item_PropertyChanged);
			List.Insert(index, item);
			if (ParentPropertyChanged != null)
				ParentPropertyChanged();
		}

		public void Remove(Property item)
		{
			if(item.Name!=null   && item.Name!=""  && Keys[item.Name] == item)
			{
				Keys.Remove(item.Name);
			}
			// As with Name, the composite key is removed only when it maps to this item.
			if(item.DisplayText!=null && item.Category!=null  && DisplayTextCategory[item.Category + "." + item.DisplayText] == item)
			{
				DisplayTextCategory.Remove(item.Category +"."+ item.DisplayText);
			}
			item.PropertyChanged -=new Property.PropertyChangedDelegate(item_PropertyChanged);
			List.Remove(item);
			if (ParentPropertyChanged != null)
				ParentPropertyChanged();
		}

		public void RemoveAt(int Index)
		{
			Remove(this[Index]);
		}
		
		
		
		public bool Contains(Property item)
		{
			return List.Contains(item);
		}
		
		public int IndexOf(Property item)
		{ 
			return List.IndexOf(item);
		}

		public void CopyTo(Property[] array, int index)
		{
			List.CopyTo(array, index);
		}


		public Property this[int index]
		{
			get
			{
				return (Property)List[index];
			}
			set
			{
				// Assigning through List runs CollectionBase's set hooks, so OnSetComplete swaps
				// the event handlers and rebuilds both indexes before observers are notified
				// below.
				List[index] = value;
				if (ParentPropertyChanged != null)
					ParentPropertyChanged();
			}
		}

		public Property this[string Name]
		{
			get
			{
				return GetPropertyByName(Name);
			}
			set
			{
				SetPropertyByName(Name, value);
			}
		}

		public Property this[string Category, string DisplayText]
		{
			get
			{
				return GetPropertyByDisplayText(Category, DisplayText);
			}
			set
			{
				SetPropertyByDisplayText(Category, DisplayText, value);
			}
		}


		public new void Clear()
		{
			Keys.Clear();
			DisplayTextCategory.Clear();
			List.Clear();
			if (ParentPropertyChanged != null)
				ParentPropertyChanged();
		}
		
		public byte[] Serialize()
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			MemoryStream MS = new MemoryStream();

			BF.Serialize(MS, this);

			return MS.ToArray();
		}

		/// <summary>
		/// Returns null for a wrong root type or for any exception, including one raised for a null
		/// Content array.
		/// </summary>
		public static PropertyCollection Deserialize(byte[] Content)
		{	
			try{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				BF.Binder = new DocumentBinder();
				MemoryStream MS = new MemoryStream(Content);

				object DeSeriObj = BF.Deserialize(MS);
				if(DeSeriObj.GetType() == typeof(PropertyCollection))
					return (PropertyCollection)DeSeriObj;
				else
					return null;
			}
			catch{return null;}
		}



		void UpdateKeys()
		{
			Keys.Clear();
			DisplayTextCategory.Clear();
			for(int x=0; x<this.Count; x++)
			{
				if(this[x].Name!=null   && this[x].Name!=""  && !Keys.Contains(this[x].Name))
				{
					Keys.Add(this[x].Name, this[x]);
				}
				if(this[x].DisplayText!=null && this[x].Category!=null  && !DisplayTextCategory.Contains(this[x].Category + "." + this[x].DisplayText))
				{
					DisplayTextCategory.Add(this[x].Category + "." + this[x].DisplayText, this[x]);
				}
			}
		}

		public Property GetPropertyByName(string Name)
		{
			if(Keys.Contains(Name))
				return (Property)Keys[Name];
			return null;
		}

		public void SetPropertyByName(string Name, Property Value)
		{
			// Finds the current holder of the name and replaces it at the same list position.
			// After OnSetComplete rebuilds the keys, the new item's own name decides its index
			// entry.
			if(Keys.Contains(Name))
			{
				int Index = IndexOf((Property)Keys[Name]);
				List[Index] = Value;
				if (ParentPropertyChanged != null)
					ParentPropertyChanged();
			}
			else
				throw new NullReferenceException("The requested object is not contained in the collection.");
		}

		public Property GetPropertyByDisplayText(string Category, string DisplayText)
		{
			if(DisplayTextCategory.Contains(Category + "." + DisplayText))
				return (Property)DisplayTextCategory[Category + "." + DisplayText];
			return null;
		}


		public void SetPropertyByDisplayText(string Category, string DisplayText, Property Value)
		{
			if(DisplayTextCategory.Contains(Category + "." + DisplayText))
			{
				int Index = IndexOf((Property)DisplayTextCategory[Category + "." + DisplayText]);
				List[Index] = Value;
				if (ParentPropertyChanged != null)
					ParentPropertyChanged();
			}
			else
				throw new NullReferenceException("The requested object is not contained in the collection.");
		}


		/// <summary>
		/// Runs after any indexed replacement: it moves the change handler from the old item to the
		/// new one and rebuilds the indexes from scratch.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((Property)oldValue).PropertyChanged -= new Property.PropertyChangedDelegate(item_PropertyChanged);
			((Property)newValue).PropertyChanged += new Property.PropertyChangedDelegate(item_PropertyChanged);
			UpdateKeys();
		}

		private void item_PropertyChanged(string Identifier)
		{
			// Only these three fields feed the indexes, so other changes just notify observers
			// without a rebuild.
			if(Identifier == "Name" || Identifier == "DisplayText" || Identifier == "Category")
				UpdateKeys();

			if (ParentPropertyChanged != null)
				ParentPropertyChanged();		
		}


		public delegate void PropertyChangedDelegate();

		
	}
	
}
