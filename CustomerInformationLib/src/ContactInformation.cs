/*
 * Reads and writes one customer member's six contact values in CIS_CUSTOMER_MEMBER, using the
 * connection string that Connector builds from conName. The constructors given a member ID load
 * the row at once through FillContactData; the parameterless one only sets defaults. With
 * autoUpdate on, each contact setter stores the value and then writes just that column through
 * updateValues. With it off, changes stay in memory until SaveCustomerMemberContactInfos writes
 * all six columns in one statement.
 */
using System;
using System.Data.SqlClient;
using PlanetTools;
using System.ComponentModel;

namespace CustomerInformationLib
{
    [Serializable()]
    public class ContactInformation
    {
        #region private fields
		/// <summary>
		/// Not serialized. Field initializers do not run on deserialization, so OnDeserialized
		/// sets it again.
		/// </summary>
		[NonSerialized()]
		Connector CTlz = new Connector();
		private bool _AutoUpdate;
		private int _CustomerMemberID;
		private string _WebSite;
        private string _Email;
        private string _PhonePrivate;
        private string _Fax;
        private string _Mobile;
        private string _Phone;
        #endregion

		/// <summary>
		/// Connection name passed to Connector.ConnStringSQL for every command; the constructors
		/// default it to "CIS".
		/// </summary>
		string conName;
		/// <summary>
		/// Deserialization leaves the not serialized Connector null; a new one is made here.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized()]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			CTlz = new Connector();
		}

		public ContactInformation()
		{
			_AutoUpdate = false;
			// -1 marks that no member is loaded; this constructor runs no query.
			_CustomerMemberID = -1;
			_Email = "";
			_Fax = "";
			_Mobile = "";
			_Phone = "";
			_PhonePrivate = "";
			_WebSite = "";
			conName = "CIS";
		}

		public ContactInformation(int CustomerMemberID)
		{
			_CustomerMemberID = CustomerMemberID;
			_AutoUpdate = false;
			_Email = "";
			_Fax = "";
			_Mobile = "";
			_Phone = "";
			_PhonePrivate = "";
			_WebSite = "";
			conName = "CIS";
			FillContactData();
		}

		public ContactInformation(int CustomerMemberID, string _conName)
		{
			_CustomerMemberID = CustomerMemberID;
			_AutoUpdate = false;
			_Email = "";
			_Fax = "";
			_Mobile = "";
			_Phone = "";
			_PhonePrivate = "";
			_WebSite = "";
			// Only string.Empty falls back to "CIS"; a null name does not equal string.Empty and
			// is kept as null.
			if (_conName == string.Empty)
				conName = "CIS";
			else
				conName = _conName;
			FillContactData();
		}

		#region public properties
		[Browsable(false)]
		public bool autoUpdate
		{
			get { return _AutoUpdate; }
			set { _AutoUpdate = value; }
		}

		/// <summary>
		/// Read by FillContactData to build its WHERE clause; updateValues and the save method read
		/// the field directly.
		/// </summary>
		[Browsable(false)]
		private int CustomerMemberID
		{
			get { return _CustomerMemberID; }
			set { _CustomerMemberID = value; }
		}

		[Description("Webseite")]
		public string WebSite
		{
			get { return _WebSite; }
			set
			{
				// With autoUpdate on, the field is assigned before updateValues so the new value
				// is what gets written; the write happens on every set, even when the value did
				// not change, and a database error reaches the caller of the setter.
				if (autoUpdate)
				{
					_WebSite = value;
					updateValues("WebSite", _WebSite);
				}
				else
				{
					_WebSite = value;
				}
				
			}
		}

		[Description("Email")]
		public string Email
		{
			get { return _Email; }
			set 
			{
				if (autoUpdate)
				{
					_Email = value;
					updateValues("Email", _Email);
				}
				else
				{
					_Email = value;
				}
				
			}
		}

		[Description("Privat")]
		public string PhonePrivate
		{
			get { return _PhonePrivate; }
			set
			{
				if (autoUpdate)
				{
					_PhonePrivate = value;
					updateValues("PhonePrivate", _PhonePrivate);
				}
				else
				{
					_PhonePrivate = value;
				}
				
			}
		}

		[Description("Fax")]
		public string Fax
		{
			get { return _Fax; }
			set
			{
				if (autoUpdate)
				{
					_Fax = value;
					updateValues("Fax", _Fax);
				}
				else
				{
					_Fax = value;
				}
				
			}
		}

		[Description("Mobil")]
		public string Mobile
		{
			get { return _Mobile; }
			set
			{
				if (autoUpdate)
				{
					_Mobile = value;
					updateValues("Mobile", _Mobile);
				}
				else
				{
					_Mobile = value;
				}
				
			}
		}

		[Description("Telefon")]
		public string Phone
		{
			get { return _Phone; }
			set
			{
				if (autoUpdate)
				{
					_Phone = value;
					updateValues("Phone", _Phone);
				}
				else
				{
					_Phone = value;
				}
				
			}
		}

		/// <summary>
		/// Read-only view of the connection name chosen at construction.
		/// </summary>
		[Browsable(false)]
		public string m_conName
		{
			get { return conName; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Appends the member ID to the query text and reads the six columns. If opening the
		/// connection throws, it returns quietly and leaves the fields as they were, and the same
		/// holds when no row matches. Each row read overwrites all six fields, so with several rows
		/// the last one wins.
		/// </summary>
		public void FillContactData()
		{

			string sql = "SELECT EMAIL, FAX, PHONE, MOBILE, INTERNET, PHONE_PRIVATE " +
						"FROM CIS_CUSTOMER_MEMBER WHERE ID = " + CustomerMemberID + ";";
			//CONNECTION ÖFFNEN UND ABFRAGEN
			SqlCommand cmd = new SqlCommand(sql, new SqlConnection(CTlz.ConnStringSQL(conName)));
			try
			{
				cmd.Connection.Open();
			}
			catch (Exception)
			{
				return;
			}
			SqlDataReader dr = cmd.ExecuteReader();
			if (dr.HasRows)
			{
				while (dr.Read())
				{
					// The ordinals 0 to 5 follow the SELECT list (EMAIL, FAX, PHONE, MOBILE,
					// INTERNET, PHONE_PRIVATE); reordering that list without changing these
					// indexes would test the wrong column for NULL.
					if (!dr.IsDBNull(0))
					{
						_Email = dr["EMAIL"].ToString();
					}
					else
					{
						_Email = "";
					}

					if (!dr.IsDBNull(1))
					{
						_Fax = dr["FAX"].ToString();
					}
					else
					{
						_Fax = "";
					}

					if (!dr.IsDBNull(2))
					{
						_Phone = dr["PHONE"].ToString();
					}
					else
					{
						_Phone = "";
					}

					if (!dr.IsDBNull(3))
					{
						_Mobile = dr["MOBILE"].ToString();
					}
					else
					{
						_Mobile = "";
					}

					if (!dr.IsDBNull(4))
					{
						_WebSite = dr["INTERNET"].ToString();
					}
					else
					{
						_WebSite = "";
					}

					if (!dr.IsDBNull(5))
					{
						_PhonePrivate = dr["PHONE_PRIVATE"].ToString();
					}
					else
					{
						_PhonePrivate = "";
					}
				}
			}
			//CONNECTION SCHLIESSEN
			cmd.Connection.Close();
		}
		#endregion

		#region private methods
		private void updateValues(string Ident, object newValue)
		{
			string sql = "";
			switch (Ident)
			{
				case "Email": sql = "UPDATE CIS_CUSTOMER_MEMBER set EMAIL = @value WHERE ID = " + _CustomerMemberID;
							  break;
				case "Fax": sql = "UPDATE CIS_CUSTOMER_MEMBER set FAX = @value WHERE ID = " + _CustomerMemberID;
							  break;
				case "Mobile": sql = "UPDATE CIS_CUSTOMER_MEMBER set MOBILE = @value WHERE ID = " + _CustomerMemberID;
							  break;
				case "Phone": sql = "UPDATE CIS_CUSTOMER_MEMBER set PHONE = @value WHERE ID = " + _CustomerMemberID;
							  break;
				case "WebSite":sql = "UPDATE CIS_CUSTOMER_MEMBER set INTERNET = @value WHERE ID = " + _CustomerMemberID;
							  break;
				case "PhonePrivate": sql = "UPDATE CIS_CUSTOMER_MEMBER set PHONE_PRIVATE = @value WHERE ID = " + _CustomerMemberID;
							  break;
			}
			SqlCommand cmd = new SqlCommand(sql, new SqlConnection(CTlz.ConnStringSQL(conName)));
			// ToString needs a non-null value, so assigning null to a contact property with
			// autoUpdate on throws here instead of writing.
			cmd.Parameters.AddWithValue("@value", newValue.ToString());

			cmd.Connection.Open();
			cmd.ExecuteNonQuery();
			cmd.Connection.Close();
			cmd.Dispose();
		}
		#endregion

		#region public methods
		/// <summary>
		/// Writes the six contact columns. Null fields are written as "".
		/// </summary>
		public void SaveCustomerMemberContactInfos()
		{
			// Writes regardless of autoUpdate, so it also saves values set while autoUpdate was
			// off; errors from Open or ExecuteNonQuery propagate.
			string sql = "UPDATE CIS_CUSTOMER_MEMBER SET EMAIL = @email" +
							", FAX = @fax" +
							", MOBILE = @mobile" +
							", PHONE = @phone" +
							", INTERNET = @internet" +
							", PHONE_PRIVATE = @phoneprivate" +
							" WHERE ID = " + _CustomerMemberID;
			SqlCommand cmd = new SqlCommand(sql, new SqlConnection(CTlz.ConnStringSQL(conName)));
			cmd.Parameters.AddWithValue("@email", _Email ?? "");
			cmd.Parameters.AddWithValue("@fax", _Fax ?? "");
			cmd.Parameters.AddWithValue("@mobile", _Mobile ?? "");
			cmd.Parameters.AddWithValue("@phone", _Phone ?? "");
			cmd.Parameters.AddWithValue("@internet", _WebSite ?? "");
			cmd.Parameters.AddWithValue("@phoneprivate", _PhonePrivate ?? "");
			cmd.Connection.Open();
			cmd.ExecuteNonQuery();
			cmd.Connection.Close();
		}
		#endregion
    }
}
