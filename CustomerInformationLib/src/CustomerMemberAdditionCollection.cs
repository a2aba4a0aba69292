/*
 * Holds the contact entries of one kind (email, fax, internet, mobile or phone) for one customer
 * member and keeps them matched against the CIS_CUSTOMER_MEMBER_ADDITIONS table. The two-argument
 * constructor stores the kind and the member ID, then loads the matching rows straight away.
 * addNewCustomerAddition and removeFromDB write to the table first and change the in-memory list
 * only after the SQL call returns. The kind decides which column each query reads or writes. A
 * Hashtable keyed by entry ID sits beside the CollectionBase list so that Add ignores an ID the
 * collection already holds.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using PlanetTools;

namespace CustomerInformationLib
{
	[Serializable]
	public class CustomerMemberAdditionCollection:CollectionBase
	{
		/// <summary>
		/// Not serialized; OnDeserialized sets it again after deserialization.
		/// </summary>
		[NonSerialized]
		private Connector CTlz=new Connector();
		/// <summary>
		/// Maps entry ID to entry. Add, Remove and RemoveAt update it together with List, so
		/// KeyExists can answer without scanning the list.
		/// </summary>
		private Hashtable Keys=new Hashtable();
		/// <summary>
		/// Chooses the table column that every query uses. Changing it through the property after
		/// loading does not reload the list.
		/// </summary>
		private CustomerMemberAdditionType _CustomerMemberAdditionType;
		private int _CustomerMemberID; 

		/// <summary>
		/// Deserialization leaves the not serialized Connector null; a new one is made here.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized()]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			CTlz = new Connector();
		}

		public CustomerMemberAdditionCollection()
		{
		}

		public CustomerMemberAdditionCollection(CustomerMemberAdditionType __customerMemberAdditionType, int __customerMemberID)
		{
			_CustomerMemberAdditionType=__customerMemberAdditionType;
			_CustomerMemberID=__customerMemberID;
			// Loading runs only here. The parameterless constructor leaves the list empty and the
			// kind at its default enum value.
			fillCustomerAddition();
		}

		public CustomerMemberAdditionType customerMemberAdditionType
		{
			get
			{
				return _CustomerMemberAdditionType;
			}
			set
			{
				_CustomerMemberAdditionType=value;
			}
		}

		public int customerMemberID
		{
			get
			{
				return _CustomerMemberID;
			}
			set
			{
				_CustomerMemberID=value;
			}
		}

		/// <summary>
		/// Reads every row for the member and adds one entry per row, built from the row's ID and
		/// the current kind. The aliased value column is not read here, and Add drops any repeated
		/// ID.
		/// </summary>
		private void fillCustomerAddition()
		{
			CustomerMemberAdddition cma;
			String sqlQuerry="";
			switch(_CustomerMemberAdditionType)
			{
				case CustomerMemberAdditionType.email:
					sqlQuerry="SELECT ID, EMAIL as value FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE CUSTOMER_MEMBER_ID = @CustomerMemberID";
					break;
				case CustomerMemberAdditionType.fax:
					sqlQuerry="SELECT ID, FAX as value FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE CUSTOMER_MEMBER_ID = @CustomerMemberID";
					break;
				case CustomerMemberAdditionType.internet:
					sqlQuerry="SELECT ID, INTERNET as value FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE CUSTOMER_MEMBER_ID = @CustomerMemberID";
					break;
				case CustomerMemberAdditionType.mobile:
					sqlQuerry="SELECT ID, MOBILE as value FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE CUSTOMER_MEMBER_ID = @CustomerMemberID";
					break;
				case CustomerMemberAdditionType.phone:
					sqlQuerry="SELECT ID, PHONE as value FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE CUSTOMER_MEMBER_ID = @CustomerMemberID";
					break;
				// With no matching type the query text stays empty and the command fails.
				default:
					sqlQuerry="";
					break;
			}
			try
			{
				// The connection string comes from Connector under the "CIS" name. The member ID
				// goes in as a command parameter rather than as query text.
				SqlCommand cmd=new SqlCommand(sqlQuerry, new SqlConnection(CTlz.ConnStringSQL("CIS")));
				cmd.Parameters.AddWithValue("@CustomerMemberID", _CustomerMemberID);
				cmd.Connection.Open();
				SqlDataReader dr=cmd.ExecuteReader();
				if (dr.HasRows)
				{
					while(dr.Read())
					{
						cma=new CustomerMemberAdddition(Convert.ToInt32(dr["ID"]),_CustomerMemberAdditionType);
						Add(cma);
					}
				}
				cmd.Connection.Close();
			}
			catch (SqlException)
			{
				throw;
			}
		}

		public void addNewCustomerAddition(string __value)
		{
			// The ID is fetched before the insert and serves both as the new row's key and as the
			// in-memory entry's ID.
			int newID=CTlz.GetNewIDFromTable("CIS_CUSTOMER_MEMBER_ADDITIONS", "CIS");
			CustomerMemberAdddition additionToAdd;
			string sqlQuerry="";
			switch(_CustomerMemberAdditionType)
			{
				case CustomerMemberAdditionType.email:
					sqlQuerry="INSERT INTO CIS_CUSTOMER_MEMBER_ADDITIONS (ID, EMAIL, CUSTOMER_MEMBER_ID) VALUES (@ID, @Value, @CustomerMemberID)";
					break;
				case CustomerMemberAdditionType.fax:
					sqlQuerry="INSERT INTO CIS_CUSTOMER_MEMBER_ADDITIONS (ID, FAX, CUSTOMER_MEMBER_ID) VALUES (@ID, @Value, @CustomerMemberID)";
                    break;
				case CustomerMemberAdditionType.internet:
					sqlQuerry="INSERT INTO CIS_CUSTOMER_MEMBER_ADDITIONS (ID, INTERNET, CUSTOMER_MEMBER_ID) VALUES (@ID, @Value, @CustomerMemberID)";
					break;
				case CustomerMemberAdditionType.mobile:
					sqlQuerry="INSERT INTO CIS_CUSTOMER_MEMBER_ADDITIONS (ID, MOBILE, CUSTOMER_MEMBER_ID) VALUES (@ID, @Value, @CustomerMemberID)";
					break;
				case CustomerMemberAdditionType.phone:
					sqlQuerry="INSERT INTO CIS_CUSTOMER_MEMBER_ADDITIONS (ID, PHONE, CUSTOMER_MEMBER_ID) VALUES (@ID, @Value, @CustomerMemberID)";
                    break;
				default:
					sqlQuerry="";
					break;
			}
			try
			{
				SqlCommand cmd=new SqlCommand(sqlQuerry, new SqlConnection(CTlz.ConnStringSQL("CIS")));
				cmd.Parameters.AddWithValue("@ID", newID);
				// A null value is stored as an empty string in the row, while the in-memory entry
				// built below keeps the value exactly as passed.
				cmd.Parameters.AddWithValue("@Value", __value ?? "");
				cmd.Parameters.AddWithValue("@CustomerMemberID", _CustomerMemberID);
				cmd.Connection.Open();
				cmd.ExecuteNonQuery();
				cmd.Connection.Close();
                // This is reached only after ExecuteNonQuery returns, so a failed insert leaves
                // the collection unchanged. The new entry is marked as not the main addition and
                // with autoUpdate off.
                additionToAdd=new CustomerMemberAdddition();
				additionToAdd.ID=newID;
				additionToAdd.CustomerMemberID=_CustomerMemberID;
				additionToAdd.customerMemberAdditionType=_CustomerMemberAdditionType;
				additionToAdd.AdditionValue=__value;
				additionToAdd.isMainAddition=false;
				additionToAdd.autoUpdate=false;
				Add(additionToAdd);
			}
			catch (SqlException)
			{
				throw;
			}
			catch(Exception)
			{
				throw;
			}
		}

		public CustomerMemberAdddition this[int index]
		{
			get
			{
				return (CustomerMemberAdddition)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Skips an item whose ID is already keyed, so a repeated ID leaves both Keys and List
		/// untouched. Adding through List also runs OnValidate.
		/// </summary>
		public virtual void Add(CustomerMemberAdddition Item)
		{
			if(!KeyExists(Item.ID))
			{
				Keys.Add(Item.ID,Item);
				List.Add(Item);
			}
		}

		public void Insert(int index, CustomerMemberAdddition Item)
		{
			if(!Keys.Contains(Item.ID))
			{
				Keys.Add(Item.ID, Item);
			}
			List.Insert(index, Item);
		}

		public void Remove(CustomerMemberAdddition Item)
		{
			if(Keys.Contains(Item.ID))
			{
				Keys.Remove(Item.ID);
			}
			List.Remove(Item);
		}

		/// <summary>
		/// Deletes the row by ID first. The in-memory entry is removed only when the delete raised
		/// no SqlException, because the exception leaves the method before the removal lines.
		/// </summary>
		public void removeFromDB(CustomerMemberAdddition Item) 
		{
			string sqlDeleteQuerry="DELETE FROM CIS_CUSTOMER_MEMBER_ADDITIONS WHERE ID = @ID";
			try
			{
				SqlCommand cmd=new SqlCommand(sqlDeleteQuerry, new SqlConnection(CTlz.ConnStringSQL("CIS")));
				cmd.Parameters.AddWithValue("@ID", Item.ID);
				cmd.Connection.Open();
			    cmd.ExecuteNonQuery();
				cmd.Connection.Close();
			}
			catch (SqlException)
			{
				throw;
			}
			if(Keys.Contains(Item.ID))
			{
				Keys.Remove(Item.ID);
			}
			List.Remove(Item);
		}

		public void RemoveAt(int index)
		{
			// The ID is read through the indexer before List.RemoveAt, because after removal the
			// same index would point at the next entry or past the end.
			if(Keys.Contains(this[index].ID))
			{
				Keys.Remove(this[index].ID);
			}
			List.RemoveAt(index);
		}


		public bool Contains(CustomerMemberAdddition Item)
		{
			return List.Contains(Item);
		}

		public int IndexOf(CustomerMemberAdddition Item)
		{
			return List.IndexOf(Item);
		}

		public void CopyTo(CustomerMemberAdddition[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// CollectionBase calls this before items enter through List. The base call rejects null,
		/// and any object that is not a CustomerMemberAdddition raises ArgumentException.
		/// </summary>
		protected override void OnValidate(Object value)
		{
			base.OnValidate(value);

			if (!(value is CustomerMemberAdddition))
				throw new ArgumentException ("Collection only supports CustomerMemberAdddition objects.");
		}

		public bool KeyExists(int key)
		{
			return Keys.ContainsKey(key);
		}
	}
}
