/*
 * Holds PictureBoxEx items in CollectionBase's list and mirrors them in a Hashtable keyed by Name.
 * Every add, insert, remove and clear updates both, so a name lookup needs no scan of the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Collections;

namespace CalvoZo.ExpandingImageSelecter
{
    /// <summary>
    /// Implements a strongly typed collection of PictureBoxEx instances which are accessible by both
    /// index and key.
    /// </summary>
    internal class PictureBoxExCollection : CollectionBase
    {   
        /// <summary>
        /// The key is added first, so a duplicate Name throws before the list changes; the key is
        /// the Name as read at this call.
        /// </summary>
        internal int Add(PictureBoxEx item)
        {
            this.Keys.Add(item.Name, item);
            return this.List.Add(item);
        }

        internal void Insert(int index, PictureBoxEx item)
        {
            this.Keys.Add(item.Name, item);
            this.List.Insert(index, item);
        }

        internal void Remove(PictureBoxEx item)
        {
            this.Keys.Remove(item.Name);
            this.List.Remove(item);
        }

        internal void Remove(string Name)
        {
            // An unknown name is ignored rather than throwing.
            if (this.Keys.ContainsKey(Name))
            {
                this.List.Remove(this.Keys[Name]);
                this.Keys.Remove(Name);
            }
        }

        internal void RemoveAt(int Index)
        {
            this.Remove(this[Index]);
            
        }

        internal bool Contains(PictureBoxEx item)
        {
            return this.List.Contains(item);
        }

        internal bool Contains(string Name)
        {
            return this.Keys.ContainsKey(Name);
        }

        internal int IndexOf(PictureBoxEx item)
        {
            return this.List.IndexOf(item);
        }

        /// <summary>
        /// For an unknown name the Hashtable yields null, and IndexOf then returns -1.
        /// </summary>
        internal int IndexOf(string Name)
        {
            return this.List.IndexOf(this.Keys[Name]);
        }

        internal void CopyTo(PictureBoxEx[] array, int index)
        {
            this.List.CopyTo(array, index);
        }

        internal PictureBoxEx this[int index]
        {
            get { return (PictureBoxEx)this.List[index]; }
        }

        internal PictureBoxEx this[string name]
        {
            // Returns null instead of throwing when no item has this name.
            get { return (this.Keys.ContainsKey(name)) ? (PictureBoxEx)this.Keys[name] : null; }
        }

        internal void Clear()
        {
            this.Keys.Clear();
            this.List.Clear();
        }

        /// <summary>
        /// Name-to-item index, kept in step with List by the methods above.
        /// </summary>
        private Hashtable Keys = new Hashtable();
    }
}
