/*
 * Loads and holds the members of one customer from CIS_CUSTOMER_MEMBER, keyed by member ID, and
 * can present them as a DataTable. The constructors that take a customer ID query the table at
 * once, using conName to pick the connection string ("CIS" unless another name is given). Each
 * row's ID is passed to CustomerMember.cMember, which builds the member object. Keys sits beside
 * the CollectionBase list: Add, Insert and Remove maintain it, while AddWithoutKey and the indexer
 * setter change only the list.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using PlanetTools;
using System.ComponentModel; 

namespace CustomerInformationLib
{
	[Serializable]
    public class CustomerMemberCollection:CollectionBase
    {
		/// <summary>
		/// Set to true only when FillCustomerMemberCollection reads the table to the end. It stays
		/// false when opening the connection fails or when no load has run.
		/// </summary>
		private bool _Ready;
        [Browsable(false),Category(""),Description("")]
        public bool Ready
		{
			get 
			{
				return _Ready;
			}
			set
			{
				_Ready = value;
			}
		}
		private int _CustomerID;
        [Description(""),Category("")]
        public int CustomerID
		{
			get 
			{
				return _CustomerID;
			}
			set
			{
				_CustomerID = value;
			}
		}
		/// <summary>
		/// This name is passed to Connector.ConnStringSQL and handed on to each member loaded by
		/// FillCustomerMemberCollection.
		/// </summary>
		private string conName;
		public string m_conName
		{
			get
			{
				return conName;
			}
			set
			{
				conName=value;
			}
		}

		[NonSerialized]
		private Connector CTlz=new Connector();
		/// <summary>
		/// Maps member ID to member, which GetInformationForID and KeyExists use to look members
		/// up.
		/// </summary>
		private Hashtable Keys=new Hashtable();

		public CustomerMemberCollection()
		{
			conName="CIS";
		}

		public CustomerMemberCollection(int CustomerID)
		{
			conName="CIS";
			_CustomerID=CustomerID;
            FillCustomerMemberCollection();
		}

		public CustomerMemberCollection(int CustomerID, string _conName)
		{
			conName=_conName;
			_CustomerID=CustomerID;
			FillCustomerMemberCollection();
		}

        public CustomerMember this[int index]
        {
            get
            {
                return (CustomerMember)List[index];
            }
            set
            {
                List[index] = value;
            }
        }
	  
		public void Add(CustomerMember Item)
		{
			if(!KeyExists(Item.ID))
			{
				Keys.Add(Item.ID,Item);
				List.Add(Item);
			}
		}

		/// <summary>
		/// Bypasses the ID map, so the same ID can appear more than once and KeyExists does not see
		/// the item.
		/// </summary>
		public void AddWithoutKey(CustomerMember Item)
		{
            List.Add(Item);
        }

		public void Insert(int index, CustomerMember Item)
		{
			if(!Keys.Contains(Item.ID))
			{
				Keys.Add(Item.ID, Item);
			}
			List.Insert(index, Item);
		}

		public void Remove(CustomerMember Item)
		{
			if(Keys.Contains(Item.ID))
			{
				Keys.Remove(Item.ID);
			}
			List.Remove(Item);
		}

		public void RemoveAt(int index)
		{
			if(Keys.Contains(this[index].ID))
			{
				Keys.Remove(this[index].ID);
			}
			List.RemoveAt(index);
		}

        /// <summary>
        /// Empties both the list and the ID map, so a later Add of a former ID is not skipped.
        /// </summary>
        public void Clear()
        {
            List.Clear();
            Keys.Clear();
        }

		public bool Contains(CustomerMember Item)
		{
			return List.Contains(Item);
		}

		public int IndexOf(CustomerMember Item)
		{
			return List.IndexOf(Item);
		}

		public void CopyTo(CustomerMember[] array, int index)
		{
			List.CopyTo(array, index);
        }

		/// <summary>
		/// Returns null for an ID added only through AddWithoutKey or not present at all.
		/// </summary>
		public CustomerMember GetInformationForID(int customerMemberID)
		{
			return (CustomerMember)Keys[customerMemberID];
		}

		protected override void OnValidate(Object value)
		{
			base.OnValidate(value);

			if (!(value is CustomerMember))
				throw new ArgumentException ("Collection only supports CustomerMember objects.");
		}

		public bool KeyExists(int key)
		{
			return Keys.ContainsKey(key);
		}

        public DataTable GetCustomerMemberDataTable
        {
            get
            {
                return CreateCMDT();
            }
        }

        /// <summary>
        /// Builds a new table on every call, so GetCustomerMemberDataTable returns a snapshot that
        /// later changes to the collection do not alter. Row cells are set by position, which must
        /// follow the column order added above. An empty collection gives the seven columns with no
        /// rows.
        /// </summary>
        internal DataTable CreateCMDT()
        {
            DataTable CMembers=new DataTable("CMember");
            DataColumn colID=new DataColumn("ID", typeof(int));
            DataColumn colTitle=new DataColumn("TITLE", typeof(string));
            DataColumn colTitle2=new DataColumn("TITLE2", typeof(string));
            DataColumn colFirstName=new DataColumn("FIRSTNAME", typeof(string));
            DataColumn colSurname=new DataColumn("SURNAME", typeof(string));
            DataColumn colPhone=new DataColumn("PHONE", typeof(string));
            DataColumn colEmail=new DataColumn("EMAIL", typeof(string));

            CMembers.Columns.Add(colID);
            CMembers.Columns.Add(colTitle);
            CMembers.Columns.Add(colTitle2);
            CMembers.Columns.Add(colFirstName);
            CMembers.Columns.Add(colSurname);
            CMembers.Columns.Add(colPhone);
            CMembers.Columns.Add(colEmail);

            for(int i=0; i<Count; i++)
            {
                DataRow dr=CMembers.NewRow();
                dr[0]=this[i].ID;
                dr[1]=this[i].Title;
                dr[2]=this[i].Title2;
                dr[3]=this[i].FirstName;
                dr[4]=this[i].Surname;
                dr[5]=this[i].ContactData.Phone;
                dr[6]=this[i].ContactData.Email;
                CMembers.Rows.Add(dr);
            }
            return CMembers;
        }

        public void FillCustomerMemberCollection()
        {
            // Only the ID column is used. Each member's remaining data comes from cMember with the
            // same connection name.
            SqlCommand cmd = new SqlCommand("SELECT   ID, TITLE, ROOM_ID, DIVISION_ID, TITLE2, FIRSTNAME, SURNAME, NOTICE, MEMBER_STATE, EVENT_STATE, FLAG_NOMAIL, BIRTHDATE, PHONE_PRIVATE, FLAG_CARD FROM CIS_CUSTOMER_MEMBER WHERE     (CUSTOMER_ID = @CustomerID) ", new SqlConnection(CTlz.ConnStringSQL(conName)));
            cmd.Parameters.AddWithValue("@CustomerID", CustomerID);

            // A failed open returns silently, leaving the collection as it was and Ready
            // unchanged. Errors from ExecuteReader onward are not caught here.
            try
            {
                cmd.Connection.Open();
            }
            catch (Exception) { return; }
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.HasRows)
            {
                while (dr.Read())
                {
                    Add(CustomerMember.cMember(System.Convert.ToInt32(dr["ID"]), conName));
                }
            }
            cmd.Connection.Close();
            this.Ready = true;
        }

		/// <summary>
		/// Uses the parameterless constructor, so no customer query runs and Ready stays false.
		/// Each ID is loaded through the one-argument cMember, and a repeated ID is kept once
		/// because Add skips IDs already keyed. An empty array yields an empty collection.
		/// </summary>
		public static CustomerMemberCollection getCustomerMembers4IDArray(int[] _CustomerMemberIDs)
		{
			int[] ids=_CustomerMemberIDs;
			CustomerMemberCollection cmc=new CustomerMemberCollection();
			for(int i=0; i<ids.Length; i++)
			{
				CustomerMember cm=new CustomerMember();
				cm=CustomerMember.cMember(ids[i]);
				cmc.Add(cm);
			}
			return cmc;
		}
	}
}
