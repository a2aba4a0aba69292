using System;
using System.IO;
using System.Diagnostics;
using System.Collections;

namespace PCSViewerPluginBase
{
	/// <summary>
	/// The PluginCollection is a collection of loaded <see cref="PCSViewerPlugin"/> objects.
	/// It inherits all methods from the CollectionBase class and also provides some own methods
    /// to handle Plugin removing, adding, Hashtable Updates and so on.
    /// </summary>
	public class PluginCollection: System.Collections.CollectionBase
	{
        #region delegates

        /// <summary>
        /// Delegate for event processing when a PCSViewerPlugin is added to the list.
        /// </summary>
        /// <param name="Plugin"> The added Plugin object. </param>
        public delegate void PluginAddedDelegate( IPCSViewerPlugin Plugin );
        /// <summary>
        /// Gets raised when a PCSViewerPlugin is added.
        /// </summary>
        public event PluginAddedDelegate PluginAdded;

        #endregion

        #region member variables
        /// <summary>
        /// This HashTable can be used for faster storing / accessing
        /// the PCSViewerPlugin objects. It uses the Name property of 
        /// PCSViewerPlugin as a key.
        /// </summary>
		private Hashtable Keys = new Hashtable();
		#endregion

        #region public properties

        /// <summary>
        /// Gets a reference to the PCSViewerPlugin object at position Index
        /// in the collection.
        /// </summary>
        public IPCSViewerPlugin this[int index]
		{
			get
			{
				return ( IPCSViewerPlugin ) List[index];
			}
			set
			{
                // Replacing a slot can drop the old name and bring in a new one that may clash
                // with an existing name. Rebuilding the whole table keeps Keys consistent with the
                // list, at O(n) cost per set.
                List[index] = value;
                
                // here we got a problem, the index might already exist in the
                // key table. so we will have to loop through every element 
                // of the collection to update the Key hashtable. Well this
                // might not be the fastest method, but it should work.
                UpdateKeys();
            }
		}

        /// <summary>
        /// Gets a reference to the PCSViewerPlugin object with the name Name in the collection.
        /// </summary>
        public IPCSViewerPlugin this[string Name]
        {
            get
            {
                return GetPluginByName( Name );
            }
        }
        #endregion

        #region public methods

        #region collection interface methods

        /// <summary>
        /// Adds the passed PCSViewerPlugin to the end of the collection. Returns the
        /// Numeric index of the insertion position. This method also copies the
        /// PCSViewerPlugin.Name into the Keys Hashtable for faster processing
        /// when searching a PCSViewerPlugin object by its Name.
        /// </summary>
        /// <param name="item"> A <see cref="PCSViewerPlugin"/> object just loaded from a plugin file. </param>
        /// <returns> The index the <see cref="PCSViewerPlugin"/> object was placed in. </returns>
        public int Add( IPCSViewerPlugin item )	
		{
			// Keys holds only the first plugin stored under each non-empty name. A later plugin
			// with the same name still goes into the list, but lookup by name keeps returning the
			// earlier one. A null item throws here, before anything is stored.
			if ( item.Name != null && 
                 item.Name != "" && 
                 !Keys.Contains( item.Name ) )
				Keys.Add( item.Name, item );
			// The event is raised after the list holds the item, so handlers already see it in
			// Count and the indexers.
			int index = List.Add( item );
			RaiseAddEvent( item );
			return index;
		}
		
        /// <summary>
        /// Inserts a PCSViewerPlugin object before a specified index in the collection. This method
        /// also copies the PCSViewerPlugin.Name into the Keys Hashtable for faster processing
        /// when searching a PCSViewerPlugin object by its Name.
        /// </summary>
        /// <param name="index"> The Index to insert the PCSViewerPlugin object in. </param>
        /// <param name="item"> The PCSViewerPlugin object to insert. </param>
        public void Insert( int index, IPCSViewerPlugin item )
		{
			// Follows the same key rule as Add. Inserting also raises PluginAdded.
			if ( item.Name != null && 
                 item.Name != "" && 
                 !Keys.Contains( item.Name ) )
				Keys.Add( item.Name, item );
			List.Insert( index, item );
			RaiseAddEvent( item );
        }
        
        /// <summary>
        /// Removes a PCSViewerPlugin object from the collection. If the PCSViewerPlugin is
        /// stored in the Key Hashtable the entry gets removed from there, too.
        /// </summary>
        /// <param name="item"> The <see cref="PCSViewerPlugin"/> object to remove. </param>
		public void Remove( IPCSViewerPlugin item )	
		{
			// If the item held its name's key entry, the table is rebuilt once the item has left
			// the list, so a same-named plugin that remains takes the name over.
			List.Remove( item );
			if ( item.Name != null && 
                 item.Name != "" && 
                 Keys[ item.Name ] == item )
				UpdateKeys();
		}	

        /// <summary>
        /// Removes a PCSViewerPlugin object from the collection at index Index.
        /// If the PCSViewerPlugin is stored in the Key Hashtable the entry gets removed from 
        /// the list too.
        /// </summary>
        /// <param name="Index"> The index to remove the item from. </param>
        public void RemoveAt( int Index )
        {
            // Routed through Remove so the key table is updated as well. An index out of range
            // throws from the indexer before anything is removed.
            Remove( this[Index] );
        }
        
        /// <summary>
        /// Returns true if the passed PCSViewerPlugin object is included into the
        /// collection, false if it could not be found.
        /// </summary>
        /// <param name="item"> The <see cref="PCSViewerPlugin"/> to look for in the Collection. </param>
        /// <returns>
        /// true if the PCSViewerPlugin object was found, false if it was not found in the collection.
        /// </returns>
		public bool Contains( IPCSViewerPlugin item )	
		{
			return List.Contains( item );
		}
		
        /// <summary>
        /// Returns the Index of the passed PCSViewerPlugin object inside the collection.
        /// </summary>
        /// <param name="item"> The <see cref="PCSViewerPlugin"/> obejct to get the Index of. </param>
        /// <returns> 
        /// The index of the passed PCSViewerPlugin object inside the collection. If the object could
        /// not be found in the collection -1 is returned.
        /// </returns>
		public int IndexOf( IPCSViewerPlugin item )	
		{
			return List.IndexOf( item );
        }

        /// <summary>
        /// Copies the Collection into an array of <see cref="PCSViewerPlugin"/> objects.
        /// </summary>
        /// <param name="array"> The target <see cref="PCSViewerPlugin"/> array. </param>
        /// <param name="index"> The index to copy from. Normaly 0. </param>
		public void CopyTo( IPCSViewerPlugin[] array, int index )
		{
			List.CopyTo( array, index );
        }

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void Clear()	
		{
			// Both are cleared so Keys never refers to plugins no longer in the list.
			Keys.Clear();
			List.Clear();
        }
        
        #endregion

        #region enhanced collection methods

        /// <summary>
        /// Swaps two <see cref="PCSViewerPlugin"/> object in the collection.
        /// </summary>
        /// <param name="Index1"> Index of the first Plugin. </param>
        /// <param name="Index2"> Index of the second Plugin. </param>
        public void Switch( int Index1, int Index2 )
        {
            // Each indexer set calls UpdateKeys, so a swap rebuilds the table twice. Name
            // ownership then follows the new order: with A at 0 and a same-named B at 2, after
            // Switch(0, 2) lookup by that name returns B.
            IPCSViewerPlugin Temp = this[Index2];
            
            this[Index2] = this[Index1];
            this[Index1] = Temp;
            Temp = null;
        }
        /// <summary>
        /// Updates the Key Hashtable.
        /// </summary>
        public void UpdateKeys()
        {
            Keys.Clear();
            // The rebuild walks the list in index order, so the lowest index wins when plugins
            // share a name.
            for ( uint i = 0; i < Count; i++ )
            {
                string name = this[(int) i].Name;
                if ( name != null && name != "" && !Keys.Contains( name ) )
                    Keys.Add( name, this[ ( int ) i ] );
            }
        }
        /// <summary>
        /// Returns a <see cref="PCSViewerPlugin"/> object by a name. This is very fast,
        /// because it uses a hash table to store access the objects.
        /// </summary>
        /// <param name="Name">
        /// The <see cref="PCSViewerPlugin.Name"/> Property of the PCSViewerPlugin object to get.
        /// </param>
        /// <returns> 
        /// A reference to <see cref="PCSViewerPlugin"/> object with a specific name. 
        /// If this name could not be found, null is returned.
        /// </returns>
        public IPCSViewerPlugin GetPluginByName( string Name )
        {
            // Hashtable.Contains throws ArgumentNullException for a null key. Empty names are
            // never stored, so they return null.
            if ( Keys.Contains( Name ) )
                return ( IPCSViewerPlugin ) Keys[Name];
            else 
                return null;
        }
        /// <summary>
        /// Gets called by the Add method. Raises the PluginAdded event.
        /// </summary>
        /// <param name="Plugin"> The added IPCSViewerPlugin object. </param>
        public void RaiseAddEvent( IPCSViewerPlugin Plugin )
        {
            // Checked for null because the event has no handlers until someone subscribes.
            if ( PluginAdded != null )
                PluginAdded( Plugin );
        }

        #endregion

        #endregion



    }
}
