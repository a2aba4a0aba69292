/*
 * Maps one row of CIS_CUSTOMER_MEMBER to an object and writes changes back to it. The ID-taking
 * constructors load the row into fields through fillCMemberObject. The static cMember overloads
 * build a default instance and copy the row in through its property setters. The newCustomerMember
 * and newSpecialMember methods insert rows first. Related objects (customer main data, division,
 * FB, contact, permissions, location, e-mails) sit in fields that getters fill on first read,
 * using conName. When autoUpdate is true, most scalar setters send the new value to the row
 * through updateValues, so ID and conName must be final before it is switched on.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using PlanetTools;


namespace CustomerInformationLib
{
	/// <summary>
	/// Zusammenfassung für customerMember.
	/// </summary>
	[Serializable()]
	
	public class CustomerMember
	{
		
		
		
		/// <summary>
		/// Marked NonSerialized; OnDeserialized gives a deserialized instance a new one.
		/// </summary>
		[NonSerialized()]Connector CTlz = new Connector();
		/// <summary>
		/// Backs autoUpdate; every constructor sets it false, so loading and the static builders
		/// assign properties without touching the database.
		/// </summary>
		bool _AutoUpdate;
		/// <summary>
		/// Row key: each UPDATE in updateValues uses it in its WHERE clause, and it is passed to
		/// ContactInformation, PermissionData and the e-mail collection when they are first built.
		/// </summary>
		int _ID;
		/// <summary>
		/// -1 from the constructors; only a value above 0 makes the DivisionData getter load a
		/// DivisionInformation, so 0 and -1 both give an empty one.
		/// </summary>
		int m_DivisionID;
		/// <summary>
		/// No constructor assigns it, so it starts at 0. Only fillCMemberObject reads FB_ID, and a
		/// value above 0 loads FB data.
		/// </summary>
		int m_FBID;
		bool _IsSpecialMember;
		/// <summary>
		/// -1 when CUSTOMER_ID is NULL. The CustomerMainInformations getter loads for any value
		/// above -1, so 0 still triggers a load.
		/// </summary>
		int _CustomerID;
		/// <summary>
		/// Lazy caches for the related objects: null means the matching getter builds the object on
		/// its next read, and loading code nulls them to force a reload for the current row.
		/// </summary>
		CustomerMainInfos _CustomerMainInformations;
		string _Notice;
		string _Surname;
		string _FirstName;
		string _Title;
		string _Title2;		
		DivisionInformation _DivisionData;
		FBInformation _FBData;
		ContactInformation _ContactData;
		PermissionData _Permissions;
		LocationInformation _LocationData;
		CustomerMemberAdditionCollection _MemberEmails;
		/// <summary>
		/// Plain flag; neither loading nor updateValues reads or writes it.
		/// </summary>
		bool _Ready;
		string _Rank;
		string _MemberState;
		string _Gender;
		int _EventState;
		bool _FlagNoMail;
		bool _FlagCard;
		/// <summary>
		/// Falls back to the current time when there is no row or BIRTHDATE is NULL, so callers
		/// cannot tell a missing date from today.
		/// </summary>
		System.DateTime _Birthdate;
		/// <summary>
		/// -1 stands for no room; the LocationData getter builds an empty LocationInformation only
		/// for values below 0.
		/// </summary>
		int _RoomID;
		/// <summary>
		/// Connection name handed to Connector.ConnStringSQL and to the related objects. It is
		/// "CIS" unless a constructor or factory sets another name.
		/// </summary>
		string conName;
		string m_Username;
		string m_Password;
		string m_Initials;
		/// <summary>
		/// Public switch read by the Signature getter: true returns the stored text with
		/// placeholders, false returns it with placeholders filled.
		/// </summary>
		public bool RawSignature;
		/// <summary>
		/// Stored signature text, which may contain placeholders such as &lt;name&gt; or
		/// &lt;city&gt;.
		/// </summary>
		string m_Signature;
		/// <summary>
		/// The four flags below are only held in memory; no query in this class reads or writes
		/// them.
		/// </summary>
		bool m_CanCheck;
		bool m_CanPermit;
		bool m_HasChecked;
		bool m_HasPermited;

		/// <summary>
		/// Deserialization leaves the not serialized Connector null; a new one is made here.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized()]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			CTlz = new Connector();
		}

		/// <summary>
		/// Erstellt ein neues Objekt des Datentyps CMember
		/// </summary>
		public CustomerMember()
		{
			// Default state for an unsaved member: every related object is null so it is built on
			// demand, numeric keys are -1 and strings are empty. Gender, Initials and Signature
			// are not set, so they stay null.
			_ContactData = null;
			_CustomerMainInformations = null;
			_DivisionData = null;
			_LocationData = null;
			_FBData = null;
			_Permissions = null ;
			_MemberEmails = null;
			// A placeholder value, kept until a row supplies BIRTHDATE.
			_Birthdate = System.DateTime.Now;
			_EventState = 0;
			_FirstName = "";
			_FlagCard = false;
			_AutoUpdate = false;
			_FlagNoMail = false;
			_MemberState = "";
			_Notice = "";
			_Rank = "" ;
			_RoomID = -1;
			_Surname = "";
			_Title = "";
			_Title2 = "";
			m_DivisionID = -1;
			RawSignature = false;
			conName = "CIS";

		}
		

		/// <summary>
		/// Erstellt ein neues CMember -Objekt
		/// </summary>
		/// <param name="customerMemberID"></param>
		public CustomerMember(int customerMemberID)
		{
			// Same defaults as the parameterless constructor, so fields that a loaded row leaves
			// untouched still have a defined value.
			_ContactData = null;
			_CustomerMainInformations = null;
			_DivisionData = null ;
			_LocationData = null;
			_FBData = null;
			_Permissions = null ;
			_MemberEmails = null;
			_Birthdate = System.DateTime.Now;
			_EventState = 0;
			_FirstName = "";
			_FlagCard = false;
			_AutoUpdate = false;
			_FlagNoMail = false;
			_MemberState = "";
			_Notice = "";
			_Rank = "";
			_RoomID = -1;
			_Surname = "";
			_Title = "";
			_Title2 = "";
			m_DivisionID = -1;
			RawSignature = false;
			conName = "CIS";

			// _ID must be set before fillCMemberObject, which builds its WHERE clause from it. If
			// no row matches, the object keeps the defaults above, with this ID.
			_ID = customerMemberID;
			fillCMemberObject();
		}


		/// <summary>
		/// Loads the member from the named connection instead of "CIS". Related objects built later
		/// use the same name.
		/// </summary>
		public CustomerMember(int customerMemberID, string _conName)
		{
			_ContactData = null;
			_CustomerMainInformations = null;
			_DivisionData = null;
			_FBData = null;
			_LocationData = null;
			_Permissions = null ;
			_MemberEmails = null;
			_Birthdate = System.DateTime.Now;
			_EventState = 0;
			_FirstName = "";
			_FlagCard = false;
			_AutoUpdate = false;
			_FlagNoMail = false;
			_MemberState = "";
			_Notice = "";
			_Rank = "";
			_RoomID = -1;
			_Surname = "";
			_Title = "";
			m_DivisionID = -1;
			_Title2 = "";
			RawSignature = false;
			// Only string.Empty is replaced, so "" becomes "CIS" while null is not compared equal
			// and is kept as given.
			conName = _conName == string.Empty ? "CIS" : _conName;
			
			_ID = customerMemberID;
			fillCMemberObject();
		}



		/// <summary>
		/// Reloads every column of row _ID into the fields. Most values bypass the property
		/// setters, so autoUpdate writes are not triggered for them. Initials and Signature go
		/// through their setters, so with autoUpdate on they are written back to the row. If no row
		/// matches, all fields keep their previous values.
		/// </summary>
		public void fillCMemberObject()
		{
			// A fresh Connector is used here rather than the CTlz field.
			Connector Mytlz = new Connector();

			// The IsDBNull calls below use column ordinals, so they depend on this select-list
			// order. For example, ordinal 13 is BIRTHDATE and 14 is PHONE_PRIVATE, which is
			// selected but never read.
			string Select = "SELECT ID, CUSTOMER_ID, TITLE, ROOM_ID, DIVISION_ID, TITLE2, FIRSTNAME, " + 
					"SURNAME, NOTICE, RANK, MEMBER_STATE, EVENT_STATE, FLAG_NOMAIL, BIRTHDATE, PHONE_PRIVATE, FLAG_CARD, GENDER, FLAG_SPECIAL, INITIALS, SIGNATURE, FB_ID " +
					"FROM CIS_CUSTOMER_MEMBER WHERE (ID = " + _ID + ") ";
			
			SqlCommand myCmd = new SqlCommand(Select, new SqlConnection(Mytlz.ConnStringSQL(conName)));
			
			try
			{
				myCmd.Connection.Open();							
			}
			catch(Exception)
			{
			}
			
			SqlDataReader MyReader = myCmd.ExecuteReader();

			// If several rows matched, each Read overwrites the fields, and the last row read
			// would win.
			if ( MyReader.HasRows )
			{
				while (MyReader.Read())
				{
					_ID = Convert.ToInt32(MyReader["ID"]);
					// Dropping the cached related objects makes their getters reload them for the
					// row just read, instead of returning data from an earlier ID.
					_ContactData = null ;
					_Permissions = null ;
					_MemberEmails = null ;
					
					if (!MyReader.IsDBNull(1)) {
						_CustomerID = Convert.ToInt32(MyReader["CUSTOMER_ID"])	;
					} else {
						_CustomerID = -1;
					}
					
					_CustomerMainInformations = null ;
					
					if(!MyReader.IsDBNull(2)) {
						_Title = MyReader["TITLE"].ToString();
					} else {
						_Title = "";
					}
					_LocationData = null;
					// ROOM_ID above 0 loads that room at once. 0 or a negative value caches an
					// empty LocationInformation. For example, ROOM_ID 0 gives _RoomID 0 with an
					// empty cache, whereas the getter on its own would have loaded room 0 because
					// 0 > -1. NULL leaves the cache null with _RoomID -1, so the getter later
					// builds an empty one.
					if ( ! MyReader.IsDBNull(3))
					{
						_RoomID = Convert.ToInt32(MyReader["ROOM_ID"]);
						
						if (Convert.ToInt32(MyReader["ROOM_ID"]) > 0)
						{
							_LocationData = new LocationInformation(_RoomID,conName);
						}	
						else
						{
							_LocationData = new LocationInformation();
						}
					} else {
						_RoomID = -1;
					}
					
					_DivisionData = null ;
					// A positive DIVISION_ID is stored and loaded at once. A value of 0 or less
					// leaves DivisionID as it was (-1 on a fresh instance) and the cache null.
					// NULL resets it to -1.
					if ( ! MyReader.IsDBNull(4))
					{
						if (Convert.ToInt32(MyReader["DIVISION_ID"]) > 0 )
						{
							DivisionID = Convert.ToInt32(MyReader["DIVISION_ID"]);							
							_DivisionData = new DivisionInformation(DivisionID,conName);													
						}
					}
					else
					{
						_DivisionData = null;
						DivisionID = -1;
					}
						
					
					if(!MyReader.IsDBNull(5)) {
						_Title2 = MyReader["TITLE2"].ToString();
					} else {
						_Title2 = "";
					}

					if(!MyReader.IsDBNull(6)) {
						_FirstName = MyReader["FIRSTNAME"].ToString();
					} else {
						_FirstName = "";
					}

					if(!MyReader.IsDBNull(7)) {
						_Surname = MyReader["SURNAME"].ToString();
					} else {
						_Surname = "";
					}

					if (! MyReader.IsDBNull(8)) {
						_Notice = MyReader["NOTICE"].ToString();
					} else {
						_Notice = "";
					}

					if (! MyReader.IsDBNull(9)) {
						_Rank = MyReader["RANK"].ToString();
					} else {
						_Rank = "";
					}

					if (! MyReader.IsDBNull(10)) {
						_MemberState = MyReader["MEMBER_STATE"].ToString();
					} else {
						_MemberState = "";
					}

					if(! MyReader.IsDBNull(11)) {
						_EventState = Convert.ToInt32(MyReader["EVENT_STATE"]);
					} else {
						_EventState = 0;
					}


					

					if( ! MyReader.IsDBNull(12)) {
						_FlagNoMail = Convert.ToBoolean(MyReader["FLAG_NOMAIL"]);
					} else {
						_FlagNoMail = false;
					}

					// NULL falls back to the current time, matching the constructor default.
					if (! MyReader.IsDBNull(13)) {
						_Birthdate = Convert.ToDateTime(MyReader["BIRTHDATE"]);
					} else {
						_Birthdate = System.DateTime.Now;
					}


					// Ordinal 14 (PHONE_PRIVATE) is skipped, so FLAG_CARD is read at 15.
					if (! MyReader.IsDBNull(15)) {
						_FlagCard = Convert.ToBoolean(MyReader["FLAG_CARD"]);
					} else {
						_FlagCard = false;
					}

					if (! MyReader.IsDBNull(16)) {
						_Gender = MyReader["GENDER"].ToString();
					} else {
						_Gender = "";
					}


					if (! MyReader.IsDBNull(17)) {
						_IsSpecialMember = Convert.ToBoolean(MyReader["FLAG_SPECIAL"]);
					} else {
						// This branch goes through the property while the other writes the field
						// directly; IsSpecialMember is a plain setter, so the effect is the same.
						IsSpecialMember = false;
					}
				
					// Initials and Signature are assigned through their setters, which write to
					// the row when autoUpdate is on.
					if (! MyReader.IsDBNull(18)) {
						Initials = MyReader["INITIALS"].ToString();
					} else {
						Initials = "";
					}

					if (! MyReader.IsDBNull(19)) {
						Signature = MyReader["SIGNATURE"].ToString();
					} else {
						Signature = "";
					}

					// Like DIVISION_ID, FB_ID 0 or below leaves FBID unchanged (0 on a fresh
					// instance), while NULL sets it to -1.
					if ( ! MyReader.IsDBNull(20))
					{
						if (Convert.ToInt32(MyReader["FB_ID"]) > 0 )
						{
							FBID = Convert.ToInt32(MyReader["FB_ID"]);							
						}
					}
					else
					{
						FBID = -1;
					}

					// FB data is built at once only for a positive FBID. Otherwise the cache is
					// cleared, and the FBData getter later builds an empty FBInformation.
					if (FBID > 0)
					{
						_FBData = new FBInformation(FBID,conName);													
					}					
					else
					{
						_FBData = null;
					}

				}				
			}
			
			
			// The connection is opened per call and closed here; nothing stays open between loads.
			myCmd.Connection.Close();										
		}

		private void updateValues(string Ident, object newValue)
		{			
			string updateValues = "";
			object textValue = null;
			switch	(Ident) {					
					case	"CustomerID":
						// The value is converted to int before being placed in the statement, so a
						// non-numeric value throws here before any SQL runs.
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET CUSTOMER_ID = " + Convert.ToInt32(newValue) + 
										" WHERE ID = " + _ID;
						break;
					case	"Notice":
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET NOTICE = @value WHERE ID = " + _ID; 
						break;
					case	"Surname":
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET SURNAME = @value WHERE ID = " + _ID;
						break;
					case	"FirstName":
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET FIRSTNAME = @value WHERE ID = " + _ID;	
						break;
					case	"Title":	
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET TITLE = @value WHERE ID = " + _ID;								
						break;
					case	"Title2":	
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET TITLE2 = @value WHERE ID = " + _ID;						
						break;
					case	"Rank":	
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET RANK = @value WHERE ID = " + _ID;						
						break;
					case	"MemberState":
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET MEMBER_STATE = @value WHERE ID = " + _ID;
						break;
					case	"Birthdate":	
						// The DateTime itself, not its text, is bound to @value, so no date format
						// is involved.
						textValue = Convert.ToDateTime(newValue);
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET BIRTHDATE = @value WHERE ID = " + _ID;			
						break;	
					case	"EventState":
						// EventState and RoomID are written as quoted literals. For example,
						// EventState 3 gives SET EVENT_STATE = '3'.
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET EVENT_STATE = '" + Convert.ToInt32(newValue) + "' WHERE ID = " + _ID;						
						break;	
					case	"RoomID":
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET ROOM_ID = '" + Convert.ToInt32(newValue) + "' WHERE ID = " + _ID;						
						break;	
					case	"FlagCard":
						// A boolean becomes the literal 1 or 0; Convert.ToBoolean also accepts
						// values such as the strings "True" or "False".
						if (Convert.ToBoolean(newValue)) 
						{
							updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET FLAG_CARD = 1 WHERE ID = " + _ID;
						} 
						else 
						{
							updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET FLAG_CARD = 0 WHERE ID = " + _ID;
						}
						break;
					case	"FlagNoMail":
						if (Convert.ToBoolean(newValue)) 
						{
							updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET FLAG_NOMAIL = 1 WHERE ID = " + _ID;
						} 
						else 
						{
							updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET FLAG_NOMAIL = 0 WHERE ID = " + _ID;
						}
						break;
					case	"Gender":	
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET GENDER = @value WHERE ID = " + _ID;						
						break;	
					case "initials":
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET INITIALS = @value WHERE ID = " + _ID;						
						break;	
					case "signature":
						textValue = newValue.ToString();
						updateValues = "UPDATE CIS_CUSTOMER_MEMBER SET SIGNATURE = @value WHERE ID = " + _ID;						
						break;	
			}
			
			
			// Uses the CTlz field, which is why OnDeserialized has to recreate it after
			// deserialization.
			SqlCommand myCmd = new SqlCommand(updateValues, new SqlConnection(CTlz.ConnStringSQL(conName)));
			// Only text columns and the birth date use @value, so the parameter is added only when
			// such a value was set.
			if (textValue != null)
			{
				myCmd.Parameters.AddWithValue("@value", textValue);
			}
			myCmd.Connection.Open();
			myCmd.ExecuteNonQuery();
			myCmd.Connection.Close();
			myCmd.Dispose();
		}

		
		
		/// <summary>
		/// Builds a new instance from the row with the given ID on the "CIS" connection and returns
		/// it. If no row exists, the result is a default member with ID 0; a connection that cannot
		/// be opened throws. FB_ID is not selected, so FBID stays 0.
		/// </summary>
		public static CustomerMember cMember(int __CustomerMemberID)
		{
			
			Connector Mytlz = new Connector();
			
			// Starts from a default instance, whose autoUpdate is false, so the property
			// assignments below only set fields and write nothing. If no row matches, this default
			// member with ID 0 is returned.
			CustomerMember MyCMember = new CustomerMember();
			
			string Select = "SELECT   ID, CUSTOMER_ID, TITLE, ROOM_ID, DIVISION_ID, TITLE2, FIRSTNAME, " + 
							"SURNAME, NOTICE, RANK, MEMBER_STATE, EVENT_STATE, FLAG_NOMAIL, BIRTHDATE, PHONE_PRIVATE, FLAG_CARD, GENDER, FLAG_SPECIAL, INITIALS, SIGNATURE " + 
							"FROM CIS_CUSTOMER_MEMBER WHERE (ID = " + 
							__CustomerMemberID + ") ";
			
			
			SqlCommand myCmd = new SqlCommand(Select, new SqlConnection(Mytlz.ConnStringSQL("CIS")));
			
			try
			{
				myCmd.Connection.Open();							
			}
			catch(Exception)
			{
				throw;
			}
			
			SqlDataReader MyReader = myCmd.ExecuteReader();

			if ( MyReader.HasRows )
			{
				while (MyReader.Read())
				{

					MyCMember.ID = Convert.ToInt32(MyReader["ID"]) ;
					
					// Clearing the caches lets the getters load the related objects lazily for
					// this ID and the "CIS" connection.
					MyCMember.ContactData = null ;
					MyCMember.Permissions = null ;
					MyCMember.MemberEmails = null ;
					MyCMember.DivisionData = null ;
					
					if (!MyReader.IsDBNull(1)) {
						MyCMember.CustomerID = Convert.ToInt32(MyReader["CUSTOMER_ID"])	;
					} else {
						MyCMember.CustomerID = -1;
					}
					
					if(!MyReader.IsDBNull(2)) {
						MyCMember.Title = MyReader["TITLE"].ToString();
					} else {
						MyCMember.Title = "";
					}

					// Unlike fillCMemberObject, this sets RoomID through the property. That setter
					// immediately builds a LocationInformation, even for -1, and the LocationData = null
					// below clears it again so the getter rebuilds it lazily.
					if ( ! MyReader.IsDBNull(3)) {
						MyCMember.RoomID = Convert.ToInt32(MyReader["ROOM_ID"]);
					} else {
						MyCMember.RoomID = -1;
					}
					

					MyCMember.LocationData = null ;
					if ( ! MyReader.IsDBNull(4)  )
					{
						// Only the key is stored; DivisionData is built on first read. A
						// DIVISION_ID of 0 or less keeps the default -1.
						if (Convert.ToInt32(MyReader["DIVISION_ID"]) > 0 )
						{
							MyCMember.m_DivisionID = Convert.ToInt32(MyReader["DIVISION_ID"]);							
						}
					}
					else
					{
						MyCMember.m_DivisionID = -1;
					}
					
					if(!MyReader.IsDBNull(5)) {
						MyCMember.Title2 = MyReader["TITLE2"].ToString();
					} else {
						MyCMember.Title2 = "";
					}

					if(!MyReader.IsDBNull(6)) {
						MyCMember.FirstName = MyReader["FIRSTNAME"].ToString();
					} else {
						MyCMember.FirstName = "";
					}

					if(!MyReader.IsDBNull(7)) {
						MyCMember.Surname = MyReader["SURNAME"].ToString();
					} else {
						MyCMember.Surname = "";
					}

					if (! MyReader.IsDBNull(8)) {
						MyCMember.Notice = MyReader["NOTICE"].ToString();
					} else {
						MyCMember.Notice = "";
					}

					if (! MyReader.IsDBNull(9)) {
						MyCMember.Rank = MyReader["RANK"].ToString();
					} else {
						MyCMember.Rank = "";
					}

					if (! MyReader.IsDBNull(10)) {
						MyCMember.MemberState = MyReader["MEMBER_STATE"].ToString();
					} else {
						MyCMember.MemberState = "";
					}

					if(! MyReader.IsDBNull(11)) {
						MyCMember.EventState = Convert.ToInt32(MyReader["EVENT_STATE"]);
					} else {
						MyCMember.EventState = 0;
					}

					if( ! MyReader.IsDBNull(12)) {
						MyCMember.FlagNoMail = Convert.ToBoolean(MyReader["FLAG_NOMAIL"]);
					} else {
						MyCMember.FlagNoMail = false;
					}

					if (! MyReader.IsDBNull(13)) {
						MyCMember.Birthdate = Convert.ToDateTime(MyReader["BIRTHDATE"]);
					} else {
						MyCMember.Birthdate = System.DateTime.Now;
					}


					if (! MyReader.IsDBNull(15)) {
						MyCMember.FlagCard = Convert.ToBoolean(MyReader["FLAG_CARD"]);
					} else {
						MyCMember.FlagCard = false;
					}

					if (! MyReader.IsDBNull(16)) {
						MyCMember.Gender = MyReader["GENDER"].ToString();
					} else {
						MyCMember.Gender = "";
					}


					if (! MyReader.IsDBNull(17)) {
						MyCMember.IsSpecialMember = Convert.ToBoolean(MyReader["FLAG_SPECIAL"]);
					} else {
						MyCMember.IsSpecialMember = false;
					}

					if (! MyReader.IsDBNull(18)) {
						MyCMember.Initials = MyReader["INITIALS"].ToString();
					} else {
						MyCMember.Initials = "";
					}

					if (! MyReader.IsDBNull(19)) {
						MyCMember.Signature = MyReader["SIGNATURE"].ToString();
					} else {
						MyCMember.Signature = "";
					}
				}				
			}
			
			myCmd.Connection.Close();					
			
			return	MyCMember ;			
		}

		/// <summary>
		/// Same as cMember(int) but reads from the given connection name, which the returned member
		/// keeps for its lazy getters and autoUpdate writes.
		/// </summary>
		public static CustomerMember cMember(int __CustomerMemberID, string _conName)
		{
			Connector Mytlz = new Connector();
			
			CustomerMember MyCMember = new CustomerMember();
			// conName must be set before the RoomID setter below, because that setter builds a
			// LocationInformation with it.
			MyCMember.conName = _conName;
			
			string Select = "SELECT   ID, CUSTOMER_ID, TITLE, ROOM_ID, DIVISION_ID, TITLE2, FIRSTNAME, " + 
							"SURNAME, NOTICE, RANK, MEMBER_STATE, EVENT_STATE, FLAG_NOMAIL, BIRTHDATE, PHONE_PRIVATE, FLAG_CARD, GENDER, FLAG_SPECIAL, INITIALS, SIGNATURE " +
							"FROM CIS_CUSTOMER_MEMBER WHERE (ID = " + 
							__CustomerMemberID + ") ";
			
			
			SqlCommand myCmd = new SqlCommand(Select, new SqlConnection(Mytlz.ConnStringSQL(_conName)));
			
			try
			{
				myCmd.Connection.Open();							
			}
			catch(Exception)
			{
				throw;
			}
			
			SqlDataReader MyReader = myCmd.ExecuteReader();

			if ( MyReader.HasRows )
			{
				while (MyReader.Read())
				{

					MyCMember.ID = Convert.ToInt32(MyReader["ID"]) ;
					
					MyCMember.ContactData = null ;
					MyCMember.Permissions = null ;
					MyCMember.MemberEmails = null ;
					MyCMember.DivisionData = null ;
					
					if (!MyReader.IsDBNull(1)) {
						MyCMember.CustomerID = Convert.ToInt32(MyReader["CUSTOMER_ID"])	;
					} else {
						MyCMember.CustomerID = -1;
					}
					
					if(!MyReader.IsDBNull(2)) {
						MyCMember.Title = MyReader["TITLE"].ToString();
					} else {
						MyCMember.Title = "";
					}

					// In this overload LocationData is cleared before RoomID is set, so the
					// LocationInformation the setter builds stays cached rather than being rebuilt
					// lazily.
					MyCMember.LocationData = null ;

					if ( ! MyReader.IsDBNull(3)) {
						MyCMember.RoomID = Convert.ToInt32(MyReader["ROOM_ID"]);
					} else {
						MyCMember.RoomID = -1;
					}
					
					if ( ! MyReader.IsDBNull(4)  )
					{
						if (Convert.ToInt32(MyReader["DIVISION_ID"]) > 0 )
						{
							// Stored straight into the field, bypassing the DivisionID property;
							// DivisionData loads it on first read.
							MyCMember.m_DivisionID = Convert.ToInt32(MyReader["DIVISION_ID"]);							
						}
					}
					else
					{
						MyCMember.m_DivisionID = -1;
					}
					
					if(!MyReader.IsDBNull(5)) {
						MyCMember.Title2 = MyReader["TITLE2"].ToString();
					} else {
						MyCMember.Title2 = "";
					}

					if(!MyReader.IsDBNull(6)) {
						MyCMember.FirstName = MyReader["FIRSTNAME"].ToString();
					} else {
						MyCMember.FirstName = "";
					}

					if(!MyReader.IsDBNull(7)) {
						MyCMember.Surname = MyReader["SURNAME"].ToString();
					} else {
						MyCMember.Surname = "";
					}

					if (! MyReader.IsDBNull(8)) {
						MyCMember.Notice = MyReader["NOTICE"].ToString();
					} else {
						MyCMember.Notice = "";
					}

					if (! MyReader.IsDBNull(9)) {
						MyCMember.Rank = MyReader["RANK"].ToString();
					} else {
						MyCMember.Rank = "";
					}

					if (! MyReader.IsDBNull(10)) {
						MyCMember.MemberState = MyReader["MEMBER_STATE"].ToString();
					} else {
						MyCMember.MemberState = "";
					}

					if(! MyReader.IsDBNull(11)) {
						MyCMember.EventState = Convert.ToInt32(MyReader["EVENT_STATE"]);
					} else {
						MyCMember.EventState = 0;
					}

					if( ! MyReader.IsDBNull(12)) {
						MyCMember.FlagNoMail = Convert.ToBoolean(MyReader["FLAG_NOMAIL"]);
					} else {
						MyCMember.FlagNoMail = false;
					}

					if (! MyReader.IsDBNull(13)) {
						MyCMember.Birthdate = Convert.ToDateTime(MyReader["BIRTHDATE"]);
					} else {
						MyCMember.Birthdate = System.DateTime.Now;
					}


					if (! MyReader.IsDBNull(15)) {
						MyCMember.FlagCard = Convert.ToBoolean(MyReader["FLAG_CARD"]);
					} else {
						MyCMember.FlagCard = false;
					}

					if (! MyReader.IsDBNull(16)) {
						MyCMember.Gender = MyReader["GENDER"].ToString();
					} else {
						MyCMember.Gender = "";
					}


					if (! MyReader.IsDBNull(17)) {
						MyCMember.IsSpecialMember = Convert.ToBoolean(MyReader["FLAG_SPECIAL"]);
					} else {
						MyCMember.IsSpecialMember = false;
					}

					if (! MyReader.IsDBNull(18)) {
						MyCMember.Initials = MyReader["INITIALS"].ToString();
					} else {
						MyCMember.Initials = "";
					}

					if (! MyReader.IsDBNull(19)) {
						MyCMember.Signature = MyReader["SIGNATURE"].ToString();
					} else {
						MyCMember.Signature = "";
					}
				}				
			}
			
			
			myCmd.Connection.Close();
			
			
			return	MyCMember ;			
		}
		

		#region static
		/// <summary>
		/// Inserts a new member row for the customer and returns an instance for it. The row gets
		/// the customer's phone and fax, the editor's surname (empty when editor is null), today's
		/// date and the placeholder surname "-----". On a SQL error the message is shown, and
		/// a member with the new ID is still returned.
		/// </summary>
		public static CustomerMember newCustomerMember(CustomerMember editor, Customer parentCustomer, int divisionID)
		{		
			string Name = "";
			if(editor != null)
				Name = editor.Surname;
			
			Connector Mytlz = new Connector();
			int newid = Mytlz.GetNewIDFromTable("CIS_CUSTOMER_MEMBER","CIS");

			// ## die neue Id muß bei der ersten Adresse den Wert 1 bekommen!!! ## //
			if (newid == 0) {
					newid = 1;
			}
		
			string SQLinsertStatement = "insert into CIS_CUSTOMER_MEMBER(ID, CUSTOMER_ID, CUSTOMER_NO, PHONE, FAX, EDITOR, UP_DATE, SURNAME, DIVISION_ID) values\t(" +
				newid + ", " + parentCustomer.ID + ", " + parentCustomer.CustomerNo + ", @phone, @fax, @editor, @update, '-----', "+divisionID+")";
				
		
			try
			{
				SqlCommand MyCommand = new SqlCommand(SQLinsertStatement, new SqlConnection(Mytlz.ConnStringSQL("CIS")));		
				MyCommand.Parameters.AddWithValue("@phone", parentCustomer.Phone + "");
				MyCommand.Parameters.AddWithValue("@fax", parentCustomer.Fax + "");
				MyCommand.Parameters.AddWithValue("@editor", Name + "");
				MyCommand.Parameters.AddWithValue("@update", System.DateTime.Now.Date);
				MyCommand.Connection.Open();			
				MyCommand.ExecuteNonQuery();
				MyCommand.Connection.Close();			
			}
			catch(SqlException ex)
			{
				MessageBox.Show(ex.ToString());			
			}
			CustomerMember CMember = new CustomerMember();
			CMember.ID = newid;
			CMember.ContactData.Phone = parentCustomer.Phone;
			CMember.ContactData.Fax = parentCustomer.Fax;
			CMember.CustomerID = parentCustomer.ID;
			
			return	CMember;
		}
		
		/// <summary>
		/// Same insert as the Customer overload, but phone, fax, ID and customer number come from a
		/// CustomerMainInfos object. The row also gets the editor's surname (empty when editor is
		/// null) and today's date, on the "CIS" connection.
		/// </summary>
		public static CustomerMember newCustomerMember(CustomerMember editor, CustomerMainInfos parentCustomerInfos, int divisionID)
		{		
			string Name = "";
			if(editor != null)
				Name = editor.Surname;
			
			Connector Mytlz = new Connector();
			// The new ID comes from Connector for this table; a result of 0 is turned into 1.
			int newid = Mytlz.GetNewIDFromTable("CIS_CUSTOMER_MEMBER","CIS");

			// ## die neue Id muß bei der ersten Adresse den Wert 1 bekommen!!! ## //
			if (newid == 0) {
					newid = 1;
			}
		
			// IDs, the customer number and the division are written into the SQL text, and the
			// placeholder surname "-----" is a literal. Phone, fax, editor and date are
			// parameters.
			string SQLinsertStatement = "insert into CIS_CUSTOMER_MEMBER(ID, CUSTOMER_ID, CUSTOMER_NO, PHONE, FAX, EDITOR, UP_DATE, SURNAME, DIVISION_ID) values\t(" +
				newid + ", " + parentCustomerInfos.ID + ", " + parentCustomerInfos.CustomerNo + ", @phone, @fax, @editor, @update, '-----', "+divisionID+")";
				
		
			try
			{
				SqlCommand MyCommand = new SqlCommand(SQLinsertStatement, new SqlConnection(Mytlz.ConnStringSQL("CIS")));		
				// Appending "" turns a null value into an empty string before it is bound as a
				// parameter.
				MyCommand.Parameters.AddWithValue("@phone", parentCustomerInfos.Phone + "");
				MyCommand.Parameters.AddWithValue("@fax", parentCustomerInfos.Fax + "");
				MyCommand.Parameters.AddWithValue("@editor", Name + "");
				// Only the date part is stored; the time of day is dropped.
				MyCommand.Parameters.AddWithValue("@update", System.DateTime.Now.Date);
				MyCommand.Connection.Open();			
				MyCommand.ExecuteNonQuery();
				MyCommand.Connection.Close();			
			}
			catch(SqlException ex)
			{
				MessageBox.Show(ex.ToString());			
			}
			// The returned object is built in memory whether or not the insert succeeded.
			// autoUpdate is false, so the assignments below do not write to the row.
			CustomerMember CMember = new CustomerMember();
			// ID must be assigned before ContactData is read, because the getter builds
			// ContactInformation from the current ID and conName.
			CMember.ID = newid;
			CMember.ContactData.Phone = parentCustomerInfos.Phone;
			CMember.ContactData.Fax = parentCustomerInfos.Fax;
			CMember.CustomerID = parentCustomerInfos.ID;
			
			return	CMember;
		}
		
		/// <summary>
		/// Creates the row on the given connection. Here editor is dereferenced without a null
		/// check, so a null editor throws before the insert. The returned member uses the same
		/// connection.
		/// </summary>
		public static CustomerMember newCustomerMember(CustomerMember editor, Customer parentCustomer, string _conName, int divisionID)
		{		
			Connector Mytlz = new Connector();
			int newid = Mytlz.GetNewIDFromTable("CIS_CUSTOMER_MEMBER",_conName);

			// ## die neue Id muß bei der ersten Adresse den Wert 1 bekommen!!! ## //
			if (newid == 0) {
				newid = 1;
			}
		
			// The row keys and division are written into the SQL text here as in the other
			// overloads. editor.Surname is read unconditionally further down.
			string SQLinsertStatement = "insert into CIS_CUSTOMER_MEMBER(ID, CUSTOMER_ID, CUSTOMER_NO, PHONE, FAX, EDITOR, UP_DATE, SURNAME, DIVISION_ID) values\t(" +
				newid + ", " + parentCustomer.ID + ", " + parentCustomer.CustomerNo + ", @phone, @fax, @editor, @update, '-----', "+divisionID+")";
		
			try
			{
				SqlCommand MyCommand = new SqlCommand(SQLinsertStatement, new SqlConnection(Mytlz.ConnStringSQL(_conName)));			
				MyCommand.Parameters.AddWithValue("@phone", parentCustomer.Phone + "");
				MyCommand.Parameters.AddWithValue("@fax", parentCustomer.Fax + "");
				MyCommand.Parameters.AddWithValue("@editor", editor.Surname + "");
				MyCommand.Parameters.AddWithValue("@update", System.DateTime.Now.Date);
				MyCommand.Connection.Open();			
				MyCommand.ExecuteNonQuery();
				MyCommand.Connection.Close();			
			}
			catch(SqlException ex)
			{
				MessageBox.Show(ex.ToString());			
			}
			CustomerMember CMember = new CustomerMember();
			CMember.ID = newid;
			// conName is set before ContactData is first read, so the contact data loads from the
			// same connection as the insert.
			CMember.conName = _conName;
			CMember.ContactData.Phone = parentCustomer.Phone;
			CMember.ContactData.Fax = parentCustomer.Fax;
			CMember.CustomerID = parentCustomer.ID;
			
			return	CMember;
		}


		/// <summary>
		/// Returns the customer's special member, creating one only if none exists. An existing row
		/// is loaded through the ID constructor on "CIS". A new row holds just ID, customer,
		/// customer number, editor and FLAG_SPECIAL = 1, and editor must not be null for it.
		/// </summary>
		public static CustomerMember newSpecialMember(CustomerMember editor, Customer parentCustomer)
		{
			CustomerMember cmemb = new CustomerMember();
			
			// A value below 0 means no row with FLAG_SPECIAL = 1 was found for this customer.
			int existingID = specialMemberexists(parentCustomer);
			
			if (existingID < 0)
			{
				Connector Mytlz = new Connector();
				int newid = Mytlz.GetNewIDFromTable("CIS_CUSTOMER_MEMBER","CIS");

				// ## die neue Id muß bei der ersten Adresse den Wert 1 bekommen!!! ## //
				if (newid == 0) {
						newid = 1;
				}
		
				string SQLinsertStatement = "insert into CIS_CUSTOMER_MEMBER(ID, CUSTOMER_ID, CUSTOMER_NO, EDITOR, FLAG_SPECIAL) values\t(" +
					newid + ", " + parentCustomer.ID + ", " + parentCustomer.CustomerNo + ", @editor,1)";
				
		
				try
				{
					SqlCommand MyCommand = new SqlCommand(SQLinsertStatement, new SqlConnection(Mytlz.ConnStringSQL("CIS")));		
					MyCommand.Parameters.AddWithValue("@editor", editor.Surname + "");
					MyCommand.Connection.Open();			
					MyCommand.ExecuteNonQuery();
					MyCommand.Connection.Close();			
				}
				catch(SqlException ex)
				{
					MessageBox.Show(ex.ToString());			
				}
				// The in-memory object mirrors only the inserted columns; the name fields keep
				// their empty defaults.
				cmemb.ID = newid;
				cmemb.CustomerID = parentCustomer.ID;
				cmemb.IsSpecialMember = true;				
			} 
			else 
			{
				cmemb = new CustomerMember(existingID);
			}
			
			return	cmemb;
		}
		
		/// <summary>
		/// Looks up the ID of the customer's row flagged special on "CIS", or -1 when there is
		/// none. If several rows are flagged, the last one read is returned.
		/// </summary>
		private static int specialMemberexists(Customer parentCustomer)
		{
			int id = -1 ;
			string specialMembertxt = "SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE CUSTOMER_ID = " + parentCustomer.ID + 
				" AND FLAG_SPECIAL = 1";
			
			Connector SonderConnection = new Connector();
			
			SqlCommand specialMemberCommand = new SqlCommand(specialMembertxt, new SqlConnection(SonderConnection.ConnStringSQL("CIS")));		
			
			specialMemberCommand.Connection.Open();						
			SqlDataReader specialMemberReader = specialMemberCommand.ExecuteReader();


			if ( specialMemberReader.HasRows )
			{
				while (specialMemberReader.Read())
				{
					// A NULL ID counts as not found and resets the result to -1.
					if(specialMemberReader.IsDBNull(0))
					{
						id = -1 ;	
					}
					else
					{
						id  = Convert.ToInt32(specialMemberReader["ID"]);					
					}
				}				
			}			
			specialMemberCommand.Connection.Close();		
			return id ;				  				
		}

		/// <summary>
		/// Reads a single column of one member as text. fieldName is placed into the select list as
		/// given and aliased as "value". The result is "" when no row matches, and
		/// DBNull.ToString() also gives "" for a NULL column.
		/// </summary>
		public static string getValueFromCustomerMember(string fieldName, int customerMemberID)
		{
			string retVal = "";
			Connector Mytlz = new Connector();

			string Select = "SELECT " + fieldName + " as value FROM CIS_CUSTOMER_MEMBER WHERE ID = " + customerMemberID;
		
			SqlCommand myCmd = new SqlCommand(Select, new SqlConnection(Mytlz.ConnStringSQL("CIS")));
			
			myCmd.Connection.Open();
			SqlDataReader MyReader = myCmd.ExecuteReader();

			if ( MyReader.HasRows )
			{
				while (MyReader.Read())
				{
					retVal = MyReader["value"].ToString();
				}
			}			
			myCmd.Connection.Close();							
			return	retVal;
		}
		
		/// <summary>
		/// Loads the member from "CIS" and fills the signature placeholders from its name,
		/// customer, division, contact data and rank. An ID below 0 returns "" without any query.
		/// </summary>
		public static string getSignature4CustomerMember(int customerMemberID)
		{
			string retSignatur = "";
			
			if (customerMemberID > -1) 
			{
				CustomerMember cmember = new CustomerMember(customerMemberID);
				string name = "";
				// The name placeholder combines first and last name. For example, FirstName "A"
				// and Surname "B" give "A B". An empty first name gives just the surname, and both
				// empty give "".
				if(cmember.FirstName.Length > 0)
				{
					name = name + cmember.FirstName + " " + cmember.Surname;
				}
				else if (cmember.Surname.Length > 0)
				{
					name = cmember.Surname;
				}
	
				//		name		-> Vor- und Nachname
				retSignatur = cmember.Signature.Replace("<name>", name)
				//		firstname	-> Vorname
					.Replace("<firstname>", cmember.FirstName)
				//		surname		-> Nachname
					.Replace("<surname>", cmember.Surname)
				//		customer	-> Kundenname
					.Replace("<customer>", cmember.CustomerMainInformations.Name)
				//		street		-> Straße
					.Replace("<street>", cmember.CustomerMainInformations.Address)					
				//		plz			-> Postleitzahl
					.Replace("<plz>", cmember.CustomerMainInformations.ZIP)	
				//		city		-> Stadt
					.Replace("<city>", cmember.CustomerMainInformations.City)	
				//		division	-> Abteilung
					.Replace("<division>", cmember.DivisionData.Description)	
				//		customerphone	-> Kundentelefon
					.Replace("<customerphone>", cmember.CustomerMainInformations.Phone)	
				//		cmemberphone	-> Personentelelfon
					.Replace("<cmemberphone>", cmember.ContactData.Phone)	
				//		customerfax	-> Kundenfax
					.Replace("<customerfax>", cmember.CustomerMainInformations.Fax)	
				//		cmemberfax	-> Personenfax
					.Replace("<cmemberfax>", cmember.ContactData.Fax)	
				//		email		-> E-Mail
					.Replace("<email>", cmember.ContactData.Email)	
				//		position	-> Beziehung zum Kunden Titel
					.Replace("<position>", cmember.Rank)	
				//		intposition -> INtern: Expert ...
					.Replace("<intposition>", cmember.Rank);	
			}
			
			return	retSignatur;
		}
		#endregion static
		
		#region properties
		/// <summary>
		/// Write-through switch: when true, most scalar setters update the row immediately. ID,
		/// DivisionID, FBID, IsSpecialMember and the related-object setters never write.
		/// </summary>
		[Browsable(false)]
		public bool autoUpdate
		{
			get
			{
				return _AutoUpdate;	
			}
			
			set
			{
				_AutoUpdate = value;
			}
		}

		/// <summary>
		/// Setting ID neither reloads the row nor clears cached related objects, so objects already
		/// loaded still belong to the old ID.
		/// </summary>
		[Browsable(false)]
		public int ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}


		/// <summary>
		/// Changing the key does not clear a DivisionData already cached.
		/// </summary>
		[Browsable(false)]
		public int DivisionID
		{
			get
			{
				return m_DivisionID;
			}
			set
			{
				m_DivisionID = value;
			}
		}


		[Browsable(false)]
		public int FBID
		{
			get
			{
				return m_FBID;
			}
			set
			{
				m_FBID = value;
			}
		}
			

		[Browsable(false)]
		public bool IsSpecialMember
		{
			get
			{
				return _IsSpecialMember;
			}
			
			set
			{
				_IsSpecialMember = value;
			}
		}


		/// <summary>
		/// With autoUpdate on, the new customer ID is written and the main customer data is
		/// reloaded at once. With it off, only the number changes and any cached main data stays as
		/// it was.
		/// </summary>
		[Browsable(false)]
		public int CustomerID
		{
			get
			{
				return _CustomerID;
			}
			
			set
			{
				if(autoUpdate)
				{
					_CustomerID = value;
					updateValues("CustomerID",_CustomerID);
					_CustomerMainInformations = new CustomerMainInfos(_CustomerID, conName);										
				}
				else
				{
					_CustomerID = value;
				}
			}
		}

				
		[Browsable(false)]
		public CustomerMainInfos CustomerMainInformations
		{
			// The object is built on first read: a CustomerID above -1 loads that customer from
			// conName, and -1 gives an empty CustomerMainInfos.
			get
			{
				if (_CustomerMainInformations != null)
				{
					return _CustomerMainInformations ;
				}	
							
				if(CustomerID > -1)
				{
					_CustomerMainInformations = new CustomerMainInfos(CustomerID, conName);
				}
				else
				{
					_CustomerMainInformations = new CustomerMainInfos();
				}
				return _CustomerMainInformations ;
			}
			set
			{
				_CustomerMainInformations = value;
			}
		}


		[Description("Notiz")]
		public string Notice
		{
			get
			{
				return _Notice;
			}
			set
			{
				// The field is changed before the database write, so if the write throws, the
				// object already holds the new value while the row does not. The other
				// write-through setters follow the same order.
				if(autoUpdate)
				{
					_Notice = value;
					updateValues("Notice",_Notice);		
				}
				else
				{
					_Notice = value;
				}
			}
		}


		[Description("Nachname")]
		public string Surname
		{
			get
			{
				return _Surname;
			}
			set
			{
				if(autoUpdate)
				{
					_Surname = value;
					updateValues("Surname",_Surname);		
				}
				else
				{
					_Surname = value;
				}
			}
		}


		[Description("Vorname")]
		public string FirstName
		{
			get
			{
				return _FirstName;
			}
			set
			{
				if(autoUpdate)
				{
					_FirstName = value;
					updateValues("FirstName",_FirstName);		
				}
				else
				{
					_FirstName = value;
				}
			}
		}


		[Description("Titel")]
		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				if(autoUpdate)
				{
					_Title = value;
					updateValues("Title",_Title);		
				}
				else
				{
					_Title = value;
				}
			}
		}


		[Description("Titel2")]
		public string Title2
		{
			get
			{
				return _Title2;
			}
			set
			{
				if(autoUpdate)
				{
					_Title2 = value;
					updateValues("Title2",_Title2);		
				}
				else
				{
					_Title2 = value;
				}
			}
		}

        
		[Description("")]
		[Category("")]
		public DivisionInformation DivisionData
		{
			// A DivisionID above 0 loads that division; 0 or -1 caches an empty
			// DivisionInformation.
			get {
				if (_DivisionData != null)
				{
					return _DivisionData ;
				}
				
				if (m_DivisionID > 0)
				{
					_DivisionData = new DivisionInformation(m_DivisionID, conName);
				}
				else
				{
					_DivisionData = new DivisionInformation();
				}
				return _DivisionData;
			}
			set{
				_DivisionData = value;
			} 		
		}


		[Description("")]
		[Category("")]
		public FBInformation FBData
		{
			// Uses m_conName, which returns the same conName field as the other getters.
			get {
				if (_FBData != null)
				{
					return _FBData ;
				}
				
				if (m_FBID > 0)
				{
					_FBData = new FBInformation(m_FBID, m_conName);
				}
				else
				{
					_FBData = new FBInformation();
				}
				return _FBData;
			}
			set{
				_FBData = value;
			} 		
		}


		[Category("")]
		[Description("")]
		public ContactInformation ContactData
		{
			// There is no empty fallback, so the contact data is always requested for the current
			// ID. Reading it before ID is set queries ID 0.
			get {
				
				if (_ContactData != null)
				{
					return _ContactData ;
				}
				
				_ContactData = new ContactInformation(ID, conName);

				return _ContactData;
			}
			set{
				_ContactData = value;
			} 
		}


		[Category("")]
		[Description("")]
		public PermissionData Permissions
		{
			// Built from ID and conName on first read, like ContactData.
			get {

				if (_Permissions != null)
				{
					return _Permissions ;
				}
							
				_Permissions = new PermissionData(ID, conName);

				return _Permissions;
			}
			set{
				_Permissions = value;
			} 
		}


		[Description("")]
		[Category("")]
		public LocationInformation LocationData
		{
			// Any RoomID above -1 (including 0) loads a room; only negative values give an empty
			// LocationInformation.
			get {
				
				if(_LocationData != null)
				{
					return _LocationData ;
				}
				
				if(RoomID > -1)
				{
					_LocationData = new LocationInformation(RoomID, conName);				
				}
				else
				{
					_LocationData = new LocationInformation();
				}
				return _LocationData;
			}
			set{
				_LocationData = value;
			} 
		}


		[Category("")]
		[Description("")]
		public CustomerMemberAdditionCollection MemberEmails
		{
			// The collection is built from _ID alone; conName is not passed to it here.
			get {
				
				if(_MemberEmails != null)
				{
					return _MemberEmails ;
				}
				
				_MemberEmails = new CustomerMemberAdditionCollection(CustomerMemberAdditionType.email, _ID);
				return _MemberEmails;
			}
			set{
				_MemberEmails = value;
			} 
		}


		[Browsable(false)]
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


		[Description("Rank")]
		public string Rank
		{
			get
			{
				return _Rank;
			}
			set
			{
				if(autoUpdate)
				{
					_Rank = value;
					updateValues("Rank",_Rank);		
				}
				else
				{
					_Rank = value;
				}
			}
		}


		[Browsable(false)]
		public string MemberState
		{
			get
			{
				return _MemberState;
			}
			set
			{
				if(autoUpdate)
				{
					_MemberState = value;
					updateValues("MemberState",_MemberState);		
				}
				else
				{
					_MemberState = value;
				}
			}
		}

		
		[Description("Geschlecht")]
		public string Gender
		{
			get
			{
				return _Gender;
			}
			set
			{
				if(autoUpdate)
				{
					_Gender = value;
					updateValues("Gender",_Gender);		
				}
				else
				{
					_Gender = value;
				}
			}
		}	


		/// <summary>
		/// With autoUpdate on, the number is written as a quoted literal, as set up in
		/// updateValues.
		/// </summary>
		[Browsable(false)]
		public int EventState
		{
			get
			{
				return _EventState;
			}
			set
			{
				if(autoUpdate)
				{
					_EventState = value;
					updateValues("EventState",_EventState);		
				}
				else
				{
					_EventState = value;
				}
			}
		}


		[Browsable(false)]
		public bool FlagNoMail
		{
			get
			{
				return _FlagNoMail;
			}
			set
			{
				if(autoUpdate)
				{
					_FlagNoMail = value;
					updateValues("FlagNoMail",_FlagNoMail);		
				}
				else
				{
					_FlagNoMail = value;
				}
			}
		}


		[Browsable(false)]
		public bool FlagCard
		{
			get
			{
				return _FlagCard;
			}
			set
			{
				if(autoUpdate)
				{
					_FlagCard = value;
					updateValues("FlagCard",_FlagCard);		
				}
				else
				{
					_FlagCard = value;
				}
			}
		}


		[Description("Geburtstag")]
		public System.DateTime Birthdate
		{
			get
			{
				return _Birthdate;
			}
			// With autoUpdate on, the DateTime is bound as a parameter, so the stored value keeps
			// its date and time.
			set
			{
				if(autoUpdate)
				{
					_Birthdate = value;
					updateValues("Birthdate",_Birthdate);		
				}
				else
				{
					_Birthdate = value;
				}
			}
		}


		[Browsable(false)]
		public int RoomID
		{
			get
			{
				return _RoomID;
			}
			set
			{
				// Both branches replace LocationData at once.
				if(autoUpdate)
				{
					_RoomID = value;
					updateValues("RoomID",_RoomID);
					// Unlike the getter, the setter builds LocationInformation(value, conName) for
					// any value, including -1, instead of an empty one.
					_LocationData = new LocationInformation(_RoomID, conName);
				}
				else
				{
					_RoomID = value;
					_LocationData = new LocationInformation(_RoomID, conName);
				}
			}
		}


		/// <summary>
		/// Read-only view of conName, used by the FBData getter.
		/// </summary>
		[Browsable(false)]
		public string m_conName
		{
			get
			{
				return conName ;
			}
		}


		/// <summary>
		/// Username and password are only held in memory; no query in this class reads or writes
		/// them.
		/// </summary>
		[Browsable(false)]
		public string Username 
		{
			get
			{
				return m_Username;
			}
			set
			{
				m_Username = value;
			}
		}


		[Browsable(false)]
		public string password
		{
			get 
			{
				return m_Password;
			}
			set
			{
				m_Password = value;
			}
		}

		/// <summary>
		/// The key passed to updateValues is lowercase "initials", matching its switch case
		/// exactly.
		/// </summary>
		[Description("Initialen")]
		public string Initials
		{
			get
			{
				return m_Initials;
			}
			set
			{
				if(autoUpdate)
				{
					m_Initials = value;
					updateValues("initials",  m_Initials);		
				}
				else
				{
					m_Initials = value;
				}
			}
		}

		[Description("Signatur")]
		public string Signature
		{
			get
			{
				// RawSignature returns the stored text with its placeholders intact, as needed for
				// editing or saving it. Otherwise placeholders are filled on every read; a
				// signature never set (the default constructors leave it null) reads as "".
				if(!RawSignature) 
				{
					string name = "";
					// The name placeholder is built with the same rule as in
					// getSignature4CustomerMember: first name plus surname, or the surname alone.
					if(FirstName.Length > 0)
					{
						name = name + FirstName + " " + Surname;
					}
					else if (Surname.Length > 0)
					{
						name = Surname;
					}
					string sign = "";
					// Each Replace runs on the result of the one before. A substituted value that
					// itself contains a later placeholder, such as a first name containing
					// "<city>", is expanded too. Reading a non-raw signature also triggers the
					// lazy loads of customer main data, division and contact data.
					sign = (m_Signature ?? "").Replace("<name>", name)
					//		firstname	-> Vorname
						.Replace("<firstname>", FirstName)
					//		surname		-> Nachname
						.Replace("<surname>", Surname)
					//		customer	-> Kundenname
						.Replace("<customer>", CustomerMainInformations.Name)
					//		street		-> Straße
						.Replace("<street>", CustomerMainInformations.Address)					
					//		plz			-> Postleitzahl
						.Replace("<plz>", CustomerMainInformations.ZIP)	
					//		city		-> Stadt
						.Replace("<city>", CustomerMainInformations.City)	
					//		division	-> Abteilung
						.Replace("<division>", DivisionData.Description)	
					//		customerphone	-> Kundentelefon
						.Replace("<customerphone>", CustomerMainInformations.Phone)	
					//		cmemberphone	-> Personentelelfon
						.Replace("<cmemberphone>", ContactData.Phone)	
					//		customerfax	-> Kundenfax
						.Replace("<customerfax>", CustomerMainInformations.Fax)	
					//		cmemberfax	-> Personenfax
						.Replace("<cmemberfax>", ContactData.Fax)	
					//		email		-> E-Mail
						.Replace("<email>", ContactData.Email)	
					//		position	-> Beziehung zum Kunden Titel
						.Replace("<position>", Rank)	
					//		intposition -> INtern: Expert ...
						.Replace("<intposition>", Rank);
					return sign;
				} 
				else
				{
					return m_Signature;
				}
			}
			set
			{
				// The value is stored and, with autoUpdate on, written as given. Set RawSignature
				// before reading the text back for editing, so the stored placeholders are not
				// replaced.
				if(autoUpdate)
				{
					m_Signature = value;
					updateValues("signature",  m_Signature);		
				}
				else
				{
					m_Signature = value;
				}
			}
		}

		/// <summary>
		/// CanCheck, CanPermit, HasChecked and HasPermited are plain in-memory flags with no
		/// database mapping here.
		/// </summary>
		[Browsable(false)]
		public bool CanCheck
		{
			get
			{
				return m_CanCheck;
			}
			set
			{
				m_CanCheck = value;
			}
		}

		[Browsable(false)]
		public bool CanPermit
		{
			get
			{
				return m_CanPermit;
			}
			set
			{
				m_CanPermit = value;
			}
		}

		[Browsable(false)]
		public bool HasChecked
		{
			get
			{
				return m_HasChecked;
			}
			set
			{
				m_HasChecked = value;
			}
		}

		[Browsable(false)]
		public bool HasPermited
		{
			get
			{
				return m_HasPermited;
			}
			set
			{
				m_HasPermited = value;
			}
		}



		#endregion properties
	}
}
