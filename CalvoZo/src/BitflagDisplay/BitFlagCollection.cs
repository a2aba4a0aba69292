/*
 * Keeps an ordered list of BitFlag items together with a Hashtable keyed by each flag's Code. The
 * list can be filled from a two-column array, a string of '0'/'1' characters, or a two-column
 * database query. Add and Insert subscribe to each flag's Changed event and Remove unsubscribes,
 * so a flag's change is raised again as FlagChanged with a freshly computed Total. Reading Total
 * ORs the Value of every flag. Writing Total sets each flag's IsSet from whether all bits of its
 * Code are present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace CalvoZo.BitflagDisplay
{
    public class BitFlagCollection : CollectionBase
    {
        #region Public Events

        /// <summary>
        /// Handlers receive the flag that changed and the collection's Total as recomputed at that
        /// moment.
        /// </summary>
        public delegate void FlagChangedDelegate(BitFlag ChangedFlag, ulong NewTotal);
        public event FlagChangedDelegate FlagChanged;

        #endregion
        
        /// <summary>
        /// Maps Code to flag; Add, Insert, Remove and Clear update it together with List so both
        /// hold the same items.
        /// </summary>
        Hashtable Keys = new Hashtable();
        
        public BitFlagCollection() { }

        public BitFlagCollection(object[,] Data)
        {
            LoadFromData(Data);
        }

        public BitFlagCollection(string binaryString)
        {
            LoadFromString(binaryString, false);
        }

        public BitFlagCollection(string binaryString, bool reverse)
        {
            LoadFromString(binaryString, reverse);
        }

        public BitFlagCollection(string ConnectionString, string TableName, string CodeFieldName, string DescriptionFieldName)
        {
            LoadFromDB(ConnectionString, TableName, CodeFieldName, DescriptionFieldName);
        }

        public int Add(BitFlag item)
        {
            // The key goes in first, so a duplicate or null Code throws before the list or the
            // event wiring changes.
            this.Keys.Add(item.Code, item);
            int loc = this.List.Add(item);

            // Subscribe to events
            item.Changed += new BitFlag.ChangedDelegate(item_Changed);

            return loc;
        }

        public void Insert(int index, BitFlag item)
        {
            this.Keys.Add(item.Code, item);
            this.List.Insert(index, item);

            // Subscribe to events
            item.Changed += new BitFlag.ChangedDelegate(item_Changed);
        }

        /// <summary>
        /// Unsubscribing with a newly created delegate works because delegates compare equal by
        /// target and method.
        /// </summary>
        public void Remove(BitFlag item)
        {
            // Unsubscribe to the events
            item.Changed -= new BitFlag.ChangedDelegate(item_Changed);

            this.Keys.Remove(item.Code);
            this.List.Remove(item);
        }

        public void RemoveAt(int Index)
        {
            // Goes through Remove so the flag is also unsubscribed and dropped from Keys.
            this.Remove(this[Index]);
            
        }

        public bool Contains(BitFlag item)
        {
            return this.List.Contains(item);
        }

        public int IndexOf(BitFlag item)
        {
            return this.List.IndexOf(item);
        }

        public void CopyTo(BitFlag[] array, int index)
        {
            this.List.CopyTo(array, index);
        }

        public BitFlag this[int index]
        {
            get { return (BitFlag)this.List[index]; }
        }

        public void Clear()
        {
            this.Keys.Clear();
            this.List.Clear();
        }

        public ulong Total
        {
            get { return GetTotal(); }
            set { SetTotal(value); }
        }

        private void LoadFromData(object[,] Data)
        {
            Clear();

            // Column 0 of each row is converted to ulong and column 1 to string, as the first and
            // third BitFlag arguments; the second is always false.
            for (int j = 0; j < Data.GetLength(0); j++)
            {
                Add(new BitFlag(Convert.ToUInt64(Data[j, 0]), false, Convert.ToString(Data[j, 1])));
            }
        }

        private void LoadFromString(string binaryString, bool reverse)
        {
            // Character i always yields the value 1 << i, and any character other than '0' counts
            // as set; reverse only changes list order, adding the highest value first. Example:
            // "110" gives 1 set, 2 set, 4 unset, and reversed the same flags arrive as 4, 2, 1.
            char[] chars = binaryString.ToCharArray();

            if (!reverse)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    Add(new BitFlag((ulong)1 << i, chars[i] == '0' ? false : true, ""));
                }
            }
            else
            {
                // Shift binds looser than minus, so this is 1 << (length - 1), the value for the
                // last character.
                ulong Value = (ulong)1 << chars.Length - 1;
                for (int i = chars.Length - 1; i >= 0; i--)
                {
                    Add(new BitFlag(Value, chars[i] == '0' ? false : true, ""));
                    Value = Value >>= 1;
                }
            }
        }

        private void LoadFromDB(string ConnectionString, string TableName, string CodeFieldName, string DescriptionFieldName)
        {
            Clear();

            SqlConnection cnn = new SqlConnection(ConnectionString);
            // Only the two named columns are selected; each row becomes one unset flag with its
            // code converted to ulong.
            SqlCommand cmd = new SqlCommand("SELECT " + CodeFieldName + ", " + DescriptionFieldName +
                " FROM " + TableName, cnn);
            cnn.Open();

            SqlDataReader rdr = cmd.ExecuteReader();

            if (rdr.HasRows)
            {
                while (rdr.Read())
                {
                   Add(new BitFlag(Convert.ToUInt64(rdr[CodeFieldName]), false, Convert.ToString(rdr[DescriptionFieldName])));
                }
            }

            cnn.Close();
            cnn.Dispose();
            cmd.Dispose();
        }

        private ulong GetTotal()
        {
            ulong Result = 0;

            // An empty collection gives 0; values 1 and 4 give 5.
            foreach (BitFlag Flag in this)
            {
                Result |= Flag.Value;
            }

            return Result;
        }

        private void SetTotal(ulong Value)
        {
            foreach (BitFlag Flag in this)
            {
                // True only when every bit of Code is in Value: for Value 5, Code 4 gives 5|4 = 5,
                // so set; Code 2 gives 7, so unset; Code 0 is always set.
                Flag.IsSet = General.AreBitsSet(Value, Flag.Code);
            }
        }

        private void item_Changed(BitFlag sender)
        {
            // With no subscribers nothing is raised and Total is not computed.
            if (FlagChanged != null)
            {
                FlagChanged(sender, this.Total);
            }
        }
    }
}
