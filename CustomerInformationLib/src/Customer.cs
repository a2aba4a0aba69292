/*
 * Loads one CIS_CUSTOMER row into a Customer and writes it back either column by column or all at
 * once. The loading constructors set defaults. FillCustomer then reads the row for _ID over the
 * connection named by conName and sets Ready, which raises CollectionLoaded. With autoUpdate on,
 * each setter stores its value and passes the property name to updateValues, which issues a
 * one-column UPDATE; otherwise SaveCustomerMainInfos writes all fields in one statement. Static
 * methods insert new customers with a division and a chain of hierarchy rows, copy a logo to a
 * file and list member IDs, while members load lazily through CustomerMemberData.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.ComponentModel;
using CalvoZo.Graphical;

using PlanetTools;

namespace CustomerInformationLib
{
	/// <summary>
	/// Klasse kapselt ein Kundenobjekt
	/// </summary>
	[Serializable()]
	public class Customer
	{
		/// <summary>
		/// Marked NonSerialized; OnDeserialized gives a deserialized Customer a new one.
		/// </summary>
		[NonSerialized()]
		private Connector CTlz = new Connector();

		// wurde die Mitarbeiterliste geladen?
		private EventHandler CollectionLoadedEvent;

		/// <summary>
		/// Connection name passed to Connector.ConnStringSQL. The constructors set it to "CIS"
		/// unless a non-empty name is given.
		/// </summary>
		private string conName;
		#region public event CollectionLoaded
		/// <summary>
		/// Triggered wenn alle CustomerMembers geladen wurden
		/// </summary>
		public event EventHandler CollectionLoaded
		{
			// Handlers are kept in CollectionLoadedEvent, which the Ready setter invokes.
			// Delegate.Combine on a null field returns just the new handler. Removing the last
			// handler sets the field back to null, which is what the null check in Ready tests.
			add
			{
				this.CollectionLoadedEvent = (EventHandler)Delegate.Combine(CollectionLoadedEvent, value);
			}
			remove
			{
				// Removing a handler that was never added leaves the field unchanged.
				this.CollectionLoadedEvent = (EventHandler)Delegate.Remove(CollectionLoadedEvent, value);
			}
		}
		#endregion

		#region Konstruktoren
		/// <summary>
		/// Deserialization leaves the not serialized Connector null; a new one is made here.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized()]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			CTlz = new Connector();
		}

		/// <summary>
		/// Used for objects that are not read from the database, such as the ones newCustomer
		/// returns. Unlike the loading constructors, it creates an empty member collection instead
		/// of leaving it null, so CustomerMemberData does not query the database for this object
		/// unless the collection is set to null. _ShortName and _ID are not assigned here and stay
		/// null and 0. Ready stays false because FillCustomer is not called.
		/// </summary>
		public Customer()
		{
			_ActionHistory = "";
			_Address = "";
			_AutoUpdate = false;
			_Catchword = "";
			_City = "";
			_Country = "";
			_CountryID = -1;
			_CreditorNo = 0;
			_CustomerMemberData = new CustomerMemberCollection();
			_CustomerNo = 0;
			_DebitorNo = 0;
			_EMail = "";
			_Fax = "";
			_FlagMaintenance = false;
			_FlagMandant = false;
			_ICSNo = "";
			_LockID = -1;
			_Name = "";
			_Notice = "";
			_Phone = "";
			_PostBox = "";
			_PostBoxZip = "";
			_Region = "";
			_TypeID = -1;
			_WebSite = "";
			_ZIP = "";
			_StandardSystemID = -1;
			conName = "CIS";
		}

		/// <summary>
		/// Initialisiert die Customer Klasse und fetched alle DB-Informationen
		/// </summary>
		/// <param name="CustomerID">Die ID des Kunden, der gefetched werden soll</param>
		public Customer(int CustomerID)
		{
			// ID is set first because FillCustomer builds its WHERE clause from _ID.
			ID = CustomerID;
			_ActionHistory = "";
			_Address = "";
			_AutoUpdate = false;
			_Catchword = "";
			_City = "";
			_Country = "";
			_CountryID = -1;
			_CreditorNo = 0;
			// Left null so that the first read of CustomerMemberData loads the members for this
			// ID.
			_CustomerMemberData = null;
			_CustomerNo = 0;
			_DebitorNo = 0;
			_EMail = "";
			_Fax = "";
			_FlagMaintenance = false;
			_FlagMandant = false;
			_ICSNo = "";
			_LockID = -1;
			_Name = "";
			_Notice = "";
			_Phone = "";
			_PostBox = "";
			_PostBoxZip = "";
			_Region = "";
			_TypeID = -1;
			_WebSite = "";
			_ZIP = "";
			_StandardSystemID = -1;
			conName = "CIS";
			// Must run last, because the assignments above would overwrite the values it loads.
			FillCustomer();
		}

		/// <summary>
		/// Only String.Empty falls back to "CIS". A null name is kept and passed on to the
		/// connector as it is.
		/// </summary>
		public Customer(int CustomerID, string _conName)
		{
			ID = CustomerID;
			_ActionHistory = "";
			_Address = "";
			_AutoUpdate = false;
			_Catchword = "";
			_City = "";
			_Country = "";
			_CountryID = -1;
			_CreditorNo = 0;
			_CustomerMemberData = null;
			_CustomerNo = 0;
			_DebitorNo = 0;
			_EMail = "";
			_Fax = "";
			_FlagMaintenance = false;
			_FlagMandant = false;
			_ICSNo = "";
			_LockID = -1;
			_Name = "";
			_Notice = "";
			_Phone = "";
			_PostBox = "";
			_PostBoxZip = "";
			_Region = "";
			_TypeID = -1;
			_WebSite = "";
			_ZIP = "";
			_StandardSystemID = -1;
			// Each branch assigns conName and the result is assigned again. The net effect is that
			// "" gives "CIS" and any other value, for example "Test", is kept as it is.
			conName = (_conName == String.Empty) ? conName = "CIS" : conName = _conName;
			FillCustomer();
		}

		/// <summary>
		/// The lookup runs before the defaults and before conName is set, so it always queries the
		/// "CIS" connection. It can use CTlz because field initializers run before the constructor
		/// body. If no customer has this ICS number, ID is -1 and FillCustomer finds no row.
		/// </summary>
		public Customer(string icsNo)
		{
			ID = getCustomerID4ICSNo(icsNo);

			_ActionHistory = "";
			_Address = "";
			_AutoUpdate = false;
			_Catchword = "";
			_City = "";
			_Country = "";
			_CountryID = -1;
			_CreditorNo = 0;
			_CustomerMemberData = null;
			_CustomerNo = 0;
			_DebitorNo = 0;
			_EMail = "";
			_Fax = "";
			_FlagMaintenance = false;
			_FlagMandant = false;
			_ICSNo = "";
			_LockID = -1;
			_Name = "";
			_Notice = "";
			_Phone = "";
			_PostBox = "";
			_PostBoxZip = "";
			_Region = "";
			_TypeID = -1;
			_WebSite = "";
			_ZIP = "";
			_StandardSystemID = -1;
			conName = "CIS";

			FillCustomer();
		}
		#endregion

		#region public Properties

		#region AutoUpdate
		/// <summary>
		/// Only decides whether later setter calls write to the database. Switching it on writes
		/// nothing by itself, and every constructor sets it to false.
		/// </summary>
		[Category(""), Browsable(false), Description("")] public bool autoUpdate
		{
			get { return _AutoUpdate; }
			set { _AutoUpdate = value; }
		}
		#endregion 

		#region StandardSystemID
		/// <summary>
		/// With autoUpdate on, the value is written straight to STANDARD_PROJECT_ID.
		/// </summary>
		public int standardSystemID
		{
			get { return _StandardSystemID; }
			set
			{
				if (_AutoUpdate)
				{
					_StandardSystemID = value;
					this.updateValues("StandardSystemID", _StandardSystemID);
				}
				else
				{
					_StandardSystemID = value;
				}
			}
		}
		#endregion

		#region ready
		[Category(""), Browsable(false), Description("")] public bool Ready
		{
			get
			{
				return _Ready;
			}
			// Raises CollectionLoaded on every assignment, including false, and not only the first
			// time.
			set
			{
				_Ready = value;
				// fire the event only if there's somebody listening
				if (this.CollectionLoadedEvent != null)
					this.CollectionLoadedEvent(this, new System.EventArgs());
			}
		}
		#endregion

		#region CustomerMemberData
		[Category(""), Description("")]
		public CustomerMemberCollection CustomerMemberData
		{
			// The loading constructors leave the collection null, so it is loaded on first access.
			// If that load throws, an empty collection is used and the error is not passed on.
			get
			{
				if (this._CustomerMemberData == null)
				{
					try
					{
						// Uses _ID and conName as they are at the first access, so changing ID
						// afterwards does not reload the members.
						this._CustomerMemberData = new CustomerMemberCollection(this._ID, conName);
					}
					catch
					{
						this._CustomerMemberData = new CustomerMemberCollection();
					}
				}
				return this._CustomerMemberData;
			}
			// Assigning null makes the next get load the members from the database again.
			set { this._CustomerMemberData = value; }
		}
		#endregion

		#region Notice
		[Category("Interne Informationen"),
		Description("")]
		public string Notice
		{
			get
			{
				return _Notice;
			}
			set
			{
				// In this setter and the other auto-updating setters, the field is assigned before
				// updateValues runs, so the object keeps the new value even if the database write
				// throws.
				if (_AutoUpdate)
				{
					this._Notice = value;
					this.updateValues("Notice", _Notice);
				}
				else
				{
					this._Notice = value;
				}
			}
		}
		#endregion

		#region conName
		/// <summary>
		/// Read-only view of the connection name this object uses for its own reads and writes.
		/// </summary>
		public string m_conName
		{
			get { return conName; }
		}
		#endregion

		#region EMail
		[Category("Kontakt"),
		Description("")]
		public string eMail
		{
			get
			{
				return _EMail;
			}
			set
			{
				// Tests the autoUpdate property rather than _AutoUpdate; both read the same field.
				if (autoUpdate)
				{
					this._EMail = value;
					this.updateValues("eMail", _EMail);
				}
				else
				{
					this._EMail = value;
				}
			}
		}
		#endregion

		#region WebSite
		[Category("Information"),
		Description("")]
		public string WebSite
		{
			get
			{
				return _WebSite;
			}
			set
			{
				if (autoUpdate)
				{
					this._WebSite = value;
					// The WebSite value is stored in the INTERNET column.
					this.updateValues("WebSite", _WebSite);
				}
				else
				{
					this._WebSite = value;
				}
			}
		}
		#endregion

		#region City
		[Category("Adresse"),
		Description("")]
		public string City
		{
			get
			{
				return _City;
			}
			set
			{
				if (autoUpdate)
				{
					this._City = value;
					this.updateValues("City", _City);
				}
				else
				{
					this._City = value;
				}
			}
		}
		#endregion

		#region Region
		[Category("Adresse"),
		Description("")]
		public string Region
		{
			get
			{
				return _Region;
			}
			set
			{
				if (autoUpdate)
				{
					this._Region = value;
					this.updateValues("Region", _Region);
				}
				else
				{
					this._Region = value;
				}
			}
		}
		#endregion

		#region Fax
		[Category("Kontakt"),
		Description("")]
		public string Fax
		{
			get
			{
				return _Fax;
			}
			set
			{
				if (autoUpdate)
				{
					this._Fax = value;
					this.updateValues("Fax", _Fax);
				}
				else
				{
					this._Fax = value;
				}
			}
		}
		#endregion

		#region Phone
		[Category("Kontakt"),
		Description("")]
		public string Phone
		{
			get
			{
				return _Phone;
			}
			set
			{
				if (autoUpdate)
				{
					this._Phone = value;
					this.updateValues("Phone", _Phone);
				}
				else
				{
					this._Phone = value;
				}
			}
		}
		#endregion

		#region PostBoxZip
		[Category("Adresse"),
		Description("")]
		public string PostBoxZip
		{
			get
			{
				return _PostBoxZip;
			}
			set
			{
				if (autoUpdate)
				{
					this._PostBoxZip = value;
					// The PostBoxZip value is stored in the PO_ZIP column.
					this.updateValues("PostBoxZip", _PostBoxZip);
				}
				else
				{
					this._PostBoxZip = value;
				}
			}
		}
		#endregion

		#region PostBox
		[Category("Adresse"),
		Description("")]
		public string PostBox
		{
			get
			{
				return _PostBox;
			}
			set
			{
				if (autoUpdate)
				{
					this._PostBox = value;
					this.updateValues("PostBox", _PostBox);
				}
				else
				{
					this._PostBox = value;
				}
			}
		}
		#endregion

		#region ZIP
		[Category("Adresse"),
		Description("")]
		public string ZIP
		{
			get
			{
				return _ZIP;
			}
			set
			{
				if (autoUpdate)
				{
					this._ZIP = value;
					this.updateValues("ZIP", _ZIP);
				}
				else
				{
					this._ZIP = value;
				}
			}
		}
		#endregion
		
		#region Address
		[Category("Adresse"),
		Description("")]
		public string Address
		{
			get
			{
				return _Address;
			}
			set
			{
				if (autoUpdate)
				{
					this._Address = value;
					this.updateValues("Address", _Address);
				}
				else
				{
					this._Address = value;
				}
			}
		}
		#endregion

		#region Name
		[Category("Allgemeine Informationen"),
		Description("")]
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				if (autoUpdate)
				{
					this._Name = value;
					this.updateValues("Name", _Name);
				}
				else
				{
					this._Name = value;
				}
			}
		}
		#endregion

		#region ShortName
		[Category("Allgemeine Informationen"),
		Description("")]
		public string ShortName
		{
			get
			{
				// Returns null for objects made by the parameterless constructor until a value is
				// set, because no constructor assigns _ShortName.
				return _ShortName;
			}
			set
			{
				if (autoUpdate)
				{
					this._ShortName = value;
					this.updateValues("ShortName", _ShortName);
				}
				else
				{
					this._ShortName = value;
				}
			}
		}
		#endregion

		#region DebitorNo
		[Category("Interne Informationen"),
		Description("")]
		public int DebitorNo
		{
			get
			{
				return _DebitorNo;
			}
			set
			{
				if (autoUpdate)
				{
					this._DebitorNo = value;
					this.updateValues("DebitorNo", _DebitorNo);
				}
				else
				{
					this._DebitorNo = value;
				}
			}
		}
		#endregion


		#region CreditorNo
		[Category("Interne Informationen"),
		Description("")]
		public int CreditorNo
		{
			get
			{
				return _CreditorNo;
			}
			set
			{
				if (autoUpdate)
				{
					this._CreditorNo = value;
					this.updateValues("CreditorNo", _CreditorNo);
				}
				else
				{
					this._CreditorNo = value;
				}
			}
		}
		#endregion


		#region ICSNo
		[Category("Interne Informationen"),
		Description("")]
		public string ICSNo
		{
			get
			{
				return _ICSNo;
			}
			set
			{
				if (autoUpdate)
				{
					this._ICSNo = value;
					// Changing ICSNo does not change ID. The constructor that takes an ICS number
					// resolves it only once.
					this.updateValues("ICSNo", _ICSNo);
				}
				else
				{
					this._ICSNo = value;
				}
			}
		}
		#endregion

		#region CustomerNo
		/// <summary>
		/// ReadOnly only affects a PropertyGrid. Code can still set the value, and with autoUpdate
		/// on that writes CUSTOMER_NO immediately.
		/// </summary>
		[Category("Interne Informationen"),
		Description(""),
		ReadOnly(true)]
		public int CustomerNo
		{
			get
			{
				return _CustomerNo;
			}
			set
			{
				if (autoUpdate)
				{
					this._CustomerNo = value;
					this.updateValues("CustomerNo", _CustomerNo);
				}
				else
				{
					this._CustomerNo = value;
				}
			}
		}
		#endregion

		#region ID
		/// <summary>
		/// Used as the WHERE key by every update and by FillCustomer. Setting it never triggers a
		/// database write.
		/// </summary>
		[Browsable(false), Category(""), Description("")] public int ID
		{
			get
			{
				return _ID;
			}
			set
			{
				// Changing ID does not reload the fields. Later setter writes and
				// SaveCustomerMainInfos then target the other row with this object's current
				// values.
				_ID = value;
			}
		}
		#endregion

		#region Country
		[Category("Adresse"),
		Description(""),
		TypeConverter(typeof(Converter.CountryConverter))]
		public string Country
		{
			get
			{
				return _Country;
			}
			// Assigning the same name again does nothing. A new name is resolved to an ID through
			// GetData. Only COUNTRY_ID is persisted, never the name itself.
			set
			{
				// The comparison is ordinal and case-sensitive, so "a" after "A" counts as a
				// change and triggers a new lookup.
				if (_Country != value)
				{
					if (autoUpdate)
					{
						this._Country = value;
						// The ID is resolved before updateValues runs, so the statement receives
						// the looked-up ID and not the name.
						this._CountryID = GetData.GetCountryID(this._Country, conName);
						this.updateValues("CountryID", _CountryID);
					}
					else
					{
						this._Country = value;
						this._CountryID = GetData.GetCountryID(this._Country, conName);
					}
				}
			}
		}
		#endregion

		#region CountryID
		[Browsable(false), Category("Adresse"), Description("")] public int CountryID
		{
			get
			{
				return _CountryID;
			}
			// Mirror of Country: the name is looked up from the ID, and only an actual change is
			// processed.
			set
			{
				// On a fresh object _CountryID is -1, so assigning -1 does nothing and Country
				// stays "".
				if (_CountryID != value)
				{
					if (autoUpdate)
					{
						this._CountryID = value;
						this._Country = GetData.GetCountryName(this._CountryID, conName);
						this.updateValues("CountryID", _CountryID);
					}
					else
					{
						this._CountryID = value;
						this._Country = GetData.GetCountryName(_CountryID, conName);
					}
				}
			}
		}
		#endregion

		#region ActionHistory
		public string ActionHistory
		{
			get
			{
				return _ActionHistory;
			}
			set
			{
				if (autoUpdate)
				{
					this._ActionHistory = value;
					// The ActionHistory value is stored in the ACTION_HISTORY column.
					this.updateValues("ActionHistory", _ActionHistory);
				}
				else
				{
					this._ActionHistory = value;
				}
			}
		}
		#endregion

		#region TypeID
		public int TypeID
		{
			get
			{
				return _TypeID;
			}
			set
			{
				if (autoUpdate)
				{
					this._TypeID = value;
					this.updateValues("TypeID", _TypeID);
				}
				else
				{
					this._TypeID = value;
				}
			}
		}
		#endregion

		#region LockID
		public int LockID
		{
			get
			{
				return _LockID;
			}
			set
			{
				if (autoUpdate)
				{
					this._LockID = value;
					this.updateValues("LockID", _LockID);
				}
				else
				{
					this._LockID = value;
				}
			}
		}
		#endregion

		#region FlagMandant
		public bool FlagMandant
		{
			get
			{
				return _FlagMandant;
			}
			set
			{
				if (autoUpdate)
				{
					this._FlagMandant = value;
					// Passed as a bool; updateValues turns it into the literal 1 or 0.
					this.updateValues("FlagMandant", _FlagMandant);
				}
				else
				{
					this._FlagMandant = value;
				}
			}
		}
		#endregion

		#region FlagMaintenance
		public bool FlagMaintenance
		{
			get
			{
				return _FlagMaintenance;
			}
			set
			{
				if (autoUpdate)
				{
					this._FlagMaintenance = value;
					this.updateValues("FlagMaintenance", _FlagMaintenance);
				}
				else
				{
					this._FlagMaintenance = value;
				}
			}
		}
		#endregion

		#region catchword
		public string catchword
		{
			get
			{
				return _Catchword;
			}
			set
			{
				if (autoUpdate)
				{
					this._Catchword = value;
					this.updateValues("catchword", _Catchword);
				}
				else
				{
					this._Catchword = value;
				}
			}
		}
		#endregion
		#endregion

		#region private Members

		/// <summary>
		/// False after each constructor. Binary deserialization restores the serialized value,
		/// because the field is not marked NonSerialized.
		/// </summary>
		private bool _AutoUpdate;

		/// <summary>
		/// -1 stands for "not set". Both the constructors and FillCustomer use it, the latter when
		/// the column is NULL.
		/// </summary>
		private int _StandardSystemID;

		/// <summary>
		/// Stays false until FillCustomer reaches its end. It is not reset when the connection
		/// fails.
		/// </summary>
		private bool _Ready;

		/// <summary>
		/// Null means the members have not been loaded yet; the CustomerMemberData getter fills it
		/// on demand.
		/// </summary>
		private CustomerMemberCollection _CustomerMemberData;

		private string _Notice;
		private string _EMail;
		private string _WebSite;
		private string _City;
		private string _Region;
		private string _Fax;
		private string _Phone;
		private string _PostBoxZip;
		private string _PostBox;
		private string _ZIP;
		private string _Address;
		private string _Name;
		/// <summary>
		/// Not set by any constructor, so it is null until FillCustomer or the setter assigns it.
		/// SqlText turns that null into "" when saving.
		/// </summary>
		private string _ShortName;
		private int _DebitorNo;
		private int _CreditorNo;
		private string _ICSNo;
		/// <summary>
		/// FillCustomer uses -1 for a NULL CUSTOMER_NO, while the constructors start at 0.
		/// </summary>
		private int _CustomerNo;
		private int _ID;
		/// <summary>
		/// Country and CountryID are kept in step by their setters. FillCustomer sets both from the
		/// row and takes the name from CIS_COUNTRY.
		/// </summary>
		private string _Country;
		private int _CountryID;
		private string _ActionHistory;
		private int _TypeID;
		/// <summary>
		/// The constructors start at -1, but FillCustomer uses 0 for a NULL LOCK_ID; TypeID behaves
		/// the same way.
		/// </summary>
		private int _LockID;
		private bool _FlagMandant;
		private bool _FlagMaintenance;
		private string _Catchword;

		#endregion

		#region private Methods
		/// <summary>
		/// Liefert den Text eines Werts für einen SQL-Parameter, null wird zu ""
		/// </summary>
		private static string SqlText(object value)
		{
			// For example, null gives "", 42 gives "42" and true gives "True".
			return (value == null) ? "" : value.ToString();
		}

		/// <summary>
		/// Updatet die Werte sofort in die Datenbank
		/// </summary>
		/// <param name="Ident">Der feldname der DB</param>
		/// <param name="newValue">Der neue Wert</param>
		private void updateValues(string Ident, object newValue)
		{
			string _SQLstring = "";

			// Each case maps the name passed by a setter to one column of CIS_CUSTOMER, with the
			// WHERE clause built from the current _ID. For example, "City" with _ID 12 gives
			// UPDATE CIS_CUSTOMER SET CITY = @Value WHERE ID = 12, and @Value carries the new
			// text.
			switch (Ident)
			{
				case "Notice":
					_SQLstring = "UPDATE CIS_CUSTOMER SET NOTICE = @Value WHERE ID = " + _ID;
					break;

				case "eMail":
					_SQLstring = "UPDATE CIS_CUSTOMER SET EMAIL = @Value WHERE ID = " + _ID;
					break;

				case "WebSite":
					_SQLstring = "UPDATE CIS_CUSTOMER SET INTERNET = @Value WHERE ID = " + _ID;
					break;

				case "City":
					_SQLstring = "UPDATE CIS_CUSTOMER SET CITY = @Value WHERE ID = " + _ID;
					break;

				case "Region":
					_SQLstring = "UPDATE CIS_CUSTOMER SET REGION = @Value WHERE ID = " + _ID;
					break;

				case "Fax":
					_SQLstring = "UPDATE CIS_CUSTOMER SET FAX = @Value WHERE ID = " + _ID;
					break;

				case "Phone":
					_SQLstring = "UPDATE CIS_CUSTOMER SET PHONE = @Value WHERE ID = " + _ID;
					break;

				case "PostBoxZip":
					_SQLstring = "UPDATE CIS_CUSTOMER SET PO_ZIP = @Value WHERE ID = " + _ID;
					break;

				case "PostBox":
					_SQLstring = "UPDATE CIS_CUSTOMER SET POSTBOX = @Value WHERE ID = " + _ID;
					break;

				case "ZIP":
					_SQLstring = "UPDATE CIS_CUSTOMER SET ZIP = @Value WHERE ID = " + _ID;
					break;

				case "Address":
					_SQLstring = "UPDATE CIS_CUSTOMER SET ADDRESS = @Value WHERE ID = " + _ID;
					break;

				case "Name":
					_SQLstring = "UPDATE CIS_CUSTOMER SET NAME = @Value WHERE ID = " + _ID;
					break;

				case "ShortName":
					_SQLstring = "UPDATE CIS_CUSTOMER SET SHORT_NAME = @Value WHERE ID = " + _ID;
					break;

				// Numeric fields are put into the SQL as Convert.ToInt32 text instead of @Value.
				// The @Value parameter is still added below and is simply not referenced.
				case "DebitorNo":
					// With newValue 4711 and _ID 12 this yields SET DEBITOR_NO = 4711 WHERE ID =
					// 12.
					_SQLstring = "UPDATE CIS_CUSTOMER SET DEBITOR_NO = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + _ID;
					break;

				case "CreditorNo":
					_SQLstring = "UPDATE CIS_CUSTOMER SET CREDITOR_NO = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + _ID;
					break;

				case "ICSNo":
					_SQLstring = "UPDATE CIS_CUSTOMER SET ICS_NO = @Value WHERE ID = " + _ID;
					break;

				case "CustomerNo":
					_SQLstring = "UPDATE CIS_CUSTOMER SET CUSTOMER_NO = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + _ID;
					break;

				case "CountryID":
					// Only the ID is written. The country name lives in CIS_COUNTRY and is joined
					// in by FillCustomer.
					_SQLstring = "UPDATE CIS_CUSTOMER SET COUNTRY_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + _ID;
					break;

				case "ActionHistory":
					_SQLstring = "UPDATE CIS_CUSTOMER SET ACTION_HISTORY = @Value WHERE ID = " + _ID;
					break;

				case "TypeID":
					_SQLstring = "UPDATE CIS_CUSTOMER SET TYPE_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + _ID;
					break;

				case "LockID":
					_SQLstring = "UPDATE CIS_CUSTOMER SET LOCK_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + _ID;
					break;

				case "StandardSystemID":
					// The StandardSystemID property is stored in STANDARD_PROJECT_ID.
					_SQLstring = "UPDATE CIS_CUSTOMER SET STANDARD_PROJECT_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + _ID;
					break;

				// Bools are written as the literal 1 or 0, not through @Value.
				case "FlagMandant":
					// Convert.ToBoolean returns a boxed bool unchanged, so true gives FLAG_MANDANT
					// = 1.
					if (System.Convert.ToBoolean(newValue))
						_SQLstring = "UPDATE CIS_CUSTOMER SET FLAG_MANDANT = 1 WHERE ID = " + _ID;
					else
						_SQLstring = "UPDATE CIS_CUSTOMER SET FLAG_MANDANT = 0 WHERE ID = " + _ID;
					break;

				case "FlagMaintenance":
					if (System.Convert.ToBoolean(newValue))
						_SQLstring = "UPDATE CIS_CUSTOMER SET FLAG_MAINTENANCE = 1 WHERE ID = " + _ID;
					else
						_SQLstring = "UPDATE CIS_CUSTOMER SET FLAG_MAINTENANCE = 0 WHERE ID = " + _ID;
					break;

				case "catchword":
					_SQLstring = "UPDATE CIS_CUSTOMER SET CATCHWORD = @Value WHERE ID = " + _ID;

					break;

			}
			// Each call opens and closes its own connection, so several setters in a row cost one
			// round trip each.
			SqlCommand myCommand = new SqlCommand(_SQLstring, new SqlConnection(CTlz.ConnStringSQL(conName)));
			// @Value is added for every case as text from SqlText, even for the numeric and bool
			// cases that do not use it. A null string property is therefore stored as an empty
			// string, not as NULL.
			myCommand.Parameters.AddWithValue("@Value", SqlText(newValue));
			//Verbindung öffnen.
			myCommand.Connection.Open();
			// The affected row count is ignored, so an _ID with no row, such as -1, updates
			// nothing and raises no error.
			myCommand.ExecuteNonQuery();
			//Verbindung schliessen
			myCommand.Connection.Close();

			myCommand.Dispose();
		}

		/// <summary>
		/// Speichert die Kundendatan der  Reiter 1, 3,4,al die Informationen mit einem System-SQL ab.
		/// </summary>
		public void SaveCustomerMainInfos()
		{
			// Writes every column below from the fields, whether or not autoUpdate is on, so
			// changes made with autoUpdate off reach the database only here. INT_NO, ENTRY_DATE,
			// EDITOR and the country name are not touched, and the row written is the one with the
			// current _ID.
			string _SQLstring = "";
			int MandantFlag = 0;
			int MaintenanceFlag = 0;

			// For example, _FlagMandant true and _FlagMaintenance false give FLAG_MANDANT = 1 and
			// FLAG_MAINTENANCE = 0.
			if (this._FlagMandant)
				MandantFlag = 1;
			else
				MandantFlag = 0;

			if (this._FlagMaintenance)
				MaintenanceFlag = 1;
			else
				MaintenanceFlag = 0;

			// CUSTOMER_NO is put in quotes as text, so SQL Server converts it to the column type.
			_SQLstring = "UPDATE CIS_CUSTOMER SET CUSTOMER_NO = '" + _CustomerNo +
				"', ICS_NO = @ICSNo" +
				", CREDITOR_NO = " + _CreditorNo +
				", DEBITOR_NO = " + _DebitorNo +
				", NAME = @Name" +
				", POSTBOX = @PostBox" +
				", PO_ZIP = @PostBoxZip" +
				", ADDRESS = @Address" +
				", ZIP = @ZIP" +
				", REGION = @Region" +
				", CITY = @City" +
				", PHONE = @Phone" +
				", FAX = @Fax" +
				", INTERNET = @WebSite" +
				", EMAIL = @EMail" +
				", NOTICE = @Notice" +
				", COUNTRY_ID = " + _CountryID +
				", ACTION_HISTORY = @ActionHistory" +
				", TYPE_ID = " + _TypeID +
				", LOCK_ID = " + _LockID +
				", CATCHWORD = @Catchword" +
				", FLAG_MANDANT = " + MandantFlag +
				", FLAG_MAINTENANCE = " + MaintenanceFlag +
				", SHORT_NAME = @ShortName" +
				", STANDARD_PROJECT_ID = " + _StandardSystemID +
				" WHERE ID = " + _ID;

			// Uses this object's conName, so a customer loaded through another connection is saved
			// back through that same connection.
			SqlCommand myCommand = new SqlCommand(_SQLstring, new SqlConnection(CTlz.ConnStringSQL(conName)));
			myCommand.Parameters.AddWithValue("@ICSNo", SqlText(_ICSNo));
			myCommand.Parameters.AddWithValue("@Name", SqlText(_Name));
			myCommand.Parameters.AddWithValue("@PostBox", SqlText(_PostBox));
			myCommand.Parameters.AddWithValue("@PostBoxZip", SqlText(_PostBoxZip));
			myCommand.Parameters.AddWithValue("@Address", SqlText(_Address));
			myCommand.Parameters.AddWithValue("@ZIP", SqlText(_ZIP));
			myCommand.Parameters.AddWithValue("@Region", SqlText(_Region));
			myCommand.Parameters.AddWithValue("@City", SqlText(_City));
			myCommand.Parameters.AddWithValue("@Phone", SqlText(_Phone));
			myCommand.Parameters.AddWithValue("@Fax", SqlText(_Fax));
			myCommand.Parameters.AddWithValue("@WebSite", SqlText(_WebSite));
			myCommand.Parameters.AddWithValue("@EMail", SqlText(_EMail));
			myCommand.Parameters.AddWithValue("@Notice", SqlText(_Notice));
			myCommand.Parameters.AddWithValue("@ActionHistory", SqlText(_ActionHistory));
			myCommand.Parameters.AddWithValue("@Catchword", SqlText(_Catchword));
			// _ShortName may still be null here; SqlText turns it into "".
			myCommand.Parameters.AddWithValue("@ShortName", SqlText(_ShortName));
			//Verbindung öffnen.
			myCommand.Connection.Open();
			// As in updateValues, a missing row updates nothing and raises no error.
			myCommand.ExecuteNonQuery();
			//Verbindung schliessen
			myCommand.Connection.Close();
		}
		#endregion

		#region public Methods
		/// <summary>
		/// Erzeugt einen neuen Kunden
		/// </summary>
		public static Customer newCustomer(CustomerMember editor)
		{
			// The Connector is created before the null check, but nothing touches the database
			// when editor is null.
			Connector CTlz = new Connector();
			//testen ob editor 
			if (editor == null)
				return null;

			// The new customer number is the highest existing number plus one. For example, a
			// maximum of 1041 gives 1042. The same number is also stored as INT_NO.
			string SQLstring = "SELECT max(CUSTOMER_NO) as MaxNo from CIS_CUSTOMER";

			int CustomerNO = 0;
			// Each statement in this method opens its own connection to "CIS" and no transaction
			// spans them. If one statement throws, the rows inserted before it stay in place.
			SqlCommand myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			SqlDataReader myReader = myCommand.ExecuteReader();
			if (myReader.HasRows)
			{
				while (myReader.Read())
				{
					// On an empty table MAX returns one NULL row, so CustomerNO stays 0 and the
					// first customer gets number 1.
					if (!myReader.IsDBNull(0))
						CustomerNO = Convert.ToInt32(myReader["MaxNo"]);
				}
			}
			myCommand.Connection.Close();

			CustomerNO += 1;

			int NextCustomerID = CTlz.GetNewIDFromTable("CIS_CUSTOMER", "CIS");
			// A returned ID of 0 is mapped to 1. The same rule is applied to the division and to
			// the first hierarchy ID.
			if (NextCustomerID == 0)
				NextCustomerID = 1;

			// New rows always start with country 0, type 2, creditor and debitor 0, all flags 0,
			// and today's date. UP_EDITOR_ID is the editor's ID.
			SQLstring = "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, INT_NO, COUNTRY_ID, TYPE_ID, CREDITOR_NO, DEBITOR_NO, PO_ZIP, ZIP, INTERNET,  PHONE, FAX, NOTICE, ENTRY_DATE, EDITOR, FLAG_PROVIDER, FLAG_MAINTENANCE, FLAG_OWNER, FLAG_SUPPLIER, FLAG_MANUFACTURER, UP_EDITOR_ID,FLAG_MANDANT) VALUES (" +
				NextCustomerID + ", " + CustomerNO + ", " + CustomerNO + ", 0, 2,0,0,'','','','','','Kundenerfassung', @EntryDate, @Editor, 0,0,0,0,0, " + editor.ID + ", 0)";

			// The editor's Surname fills EDITOR, and NOTICE gets the text 'Kundenerfassung'. NAME
			// is not in the column list, so the new row starts without a name.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Parameters.AddWithValue("@Editor", SqlText(editor.Surname));
			// DateTime.Now.Date is today's date with the time part at midnight.
			myCommand.Parameters.AddWithValue("@EntryDate", DateTime.Now.Date);
			//Verbindung öffnen.
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			//Verbindung schliessen
			myCommand.Connection.Close();

			// Each new customer gets one division row, with description '-----',
			// customer_member_id -1 and pos 0. Its ID is reused in the Abteilung hierarchy row.
			int newDivisionID = CTlz.GetNewIDFromTable("CIS_DIVISION", "CIS");
			if (newDivisionID == 0)
				newDivisionID = 1;

			SQLstring = "INSERT INTO cis_division(id, customer_id, description, division_no, cost_key, dockey, docseparator, usefordocname, usefordocnumber,customer_member_id, pos) VALUES(" +
				newDivisionID +
				", " +
				NextCustomerID +
				", '-----','','','','',0,0,-1,0)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			// Each hierarchy row's parent_id is the ID of the row inserted just before it, so the
			// inserts must stay in this order. Only the root and the Abteilung rows carry the
			// customer ID. The two middle rows use -1.
			int newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			// Holds the ID of the row just inserted, so the next insert can use it as parent_id.
			// For example, if the four calls to GetNewIDFromTable return 50, 51, 52 and 53, the
			// rows get parent_id -1, 50, 51 and 52.
			int tmpHierarchyID;
			if (newHierarchyID == 0)
				newHierarchyID = 1;

			// Root
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader, NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID + "," +
				NextCustomerID +
				", -1, -1, -1, '', 0, 0, 0, 1,0,1)";
			// The root has parent_id -1, NODE_TYPE 0 and flag_has_leader 1. It is the only row in
			// the chain with that flag set.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();
			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			// Geschäftsführung
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader, NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID +
				", -1, -1, -1, " + tmpHierarchyID + ", 'Geschäftsführung', 0, 0, 0, 0,1,1)";
			// Geschäftsführung gets NODE_TYPE 1, Gesch.Ber. gets 2 and Abteilung gets 3. The first
			// three rows have HAS_CHILD 1, and the Abteilung row has 0.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			// Geschäftsbereich
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader,NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID + ", -1, -1, -1, " + tmpHierarchyID + ", 'Gesch.Ber.', 0, 0, 0, 0,2,1)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			// Abteilung
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader,NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID + ", " + 
				NextCustomerID + 
				", " + 
				newDivisionID + 
				", -1, " +
				tmpHierarchyID + 
				", '-----', 0, 0, 0, 0,3,0)";
			// The Abteilung row is the only hierarchy row that references the division, through
			// division_id = newDivisionID.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			// The returned object is not loaded from the database. It has only ID and CustomerNo
			// set, plus the defaults of the parameterless constructor, including conName "CIS".
			Customer NewCustomer =  new Customer();
			// The ID setter writes nothing, and autoUpdate is false anyway. Because the
			// parameterless constructor created an empty member collection, CustomerMemberData of
			// the returned object does not load members from the database.
			NewCustomer.ID = NextCustomerID;
			NewCustomer._CustomerNo = CustomerNO;
			return NewCustomer;
		}

		/// <summary>
		/// Inserts the given customer's address and contact values as a new row and builds the same
		/// division and hierarchy as newCustomer, but without NODE_TYPE and HAS_CHILD. The object
		/// is changed in place.
		/// </summary>
		public static void AddThisCustomer( ref Customer CarryInCustomerObject)
		{
			// All statements and ID lookups in this method go to the "CIS" connection, whatever
			// conName the passed object has.
			Connector CTlz = new Connector();

			// Numbering works as in newCustomer: the highest CUSTOMER_NO plus one, or 1 on an
			// empty table.
			string SQLstring = "SELECT max(CUSTOMER_NO) as MaxNo from CIS_CUSTOMER";

			int CustomerNO = 0;
			SqlCommand myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			SqlDataReader myReader = myCommand.ExecuteReader();
			if (myReader.HasRows)
			{
				while (myReader.Read())
				{
					if (!myReader.IsDBNull(0))
						CustomerNO = Convert.ToInt32(myReader["MaxNo"]);
				}
			}
			myCommand.Connection.Close();

			CustomerNO += 1;

			int NextCustomerID = CTlz.GetNewIDFromTable("CIS_CUSTOMER", "CIS");
			if (NextCustomerID == 0)
				NextCustomerID = 1;

			// EDITOR is empty and UP_EDITOR_ID is -1, because no editor is passed in.
			SQLstring = "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, INT_NO, COUNTRY_ID, TYPE_ID, CREDITOR_NO, DEBITOR_NO, PO_ZIP, ZIP, INTERNET,  PHONE, FAX, NOTICE, ENTRY_DATE, EDITOR, FLAG_PROVIDER, FLAG_MAINTENANCE, FLAG_OWNER, FLAG_SUPPLIER, FLAG_MANUFACTURER, UP_EDITOR_ID,FLAG_MANDANT, ICS_NO, POSTBOX, ADDRESS, CITY, EMAIL, NAME, REGION) VALUES (" +
				NextCustomerID + ", " + //id
				CustomerNO + ", " + // customer_no
				CustomerNO + ", " + //int_no
				CarryInCustomerObject.CountryID + //country_id
				", " + CarryInCustomerObject.TypeID + //type_id
				",0,0," + //creditor, debitor
				"@PostBoxZip," +//po_zip
				"@ZIP," +//zip
				"@WebSite," +//internet
				"@Phone ," +//phone
				"@Fax,'Über ICS-PLMFile importiert'," +
				"@EntryDate, '', 0,0,0,0,0, -1, 0,"
				+ "@ICSNo," //ics_no, flag_mandant
				+ "@PostBox," //Postbox
				+ "@Address," //address
				+ "@City," //city
				+ "@EMail," //email
				+ "@Name," //name
				+ "@Region)"; //region


			// Besides the values bound below, only CountryID and TypeID are taken from the object.
			// Its CreditorNo and DebitorNo are replaced by 0 in the row. Notice, ShortName,
			// Catchword, LockID, ActionHistory, StandardSystemID and the flags are not copied, and
			// NOTICE gets the import text instead.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			// A null string property, for example an unset one, is inserted as "".
			myCommand.Parameters.AddWithValue("@PostBoxZip", SqlText(CarryInCustomerObject.PostBoxZip));
			myCommand.Parameters.AddWithValue("@ZIP", SqlText(CarryInCustomerObject.ZIP));
			myCommand.Parameters.AddWithValue("@WebSite", SqlText(CarryInCustomerObject.WebSite));
			myCommand.Parameters.AddWithValue("@Phone", SqlText(CarryInCustomerObject.Phone));
			myCommand.Parameters.AddWithValue("@Fax", SqlText(CarryInCustomerObject.Fax));
			myCommand.Parameters.AddWithValue("@ICSNo", SqlText(CarryInCustomerObject.ICSNo));
			myCommand.Parameters.AddWithValue("@PostBox", SqlText(CarryInCustomerObject.PostBox));
			myCommand.Parameters.AddWithValue("@Address", SqlText(CarryInCustomerObject.Address));
			myCommand.Parameters.AddWithValue("@City", SqlText(CarryInCustomerObject.City));
			myCommand.Parameters.AddWithValue("@EMail", SqlText(CarryInCustomerObject.eMail));
			myCommand.Parameters.AddWithValue("@Name", SqlText(CarryInCustomerObject.Name));
			myCommand.Parameters.AddWithValue("@Region", SqlText(CarryInCustomerObject.Region));
			// Only the date part of the current time is stored, as in newCustomer.
			myCommand.Parameters.AddWithValue("@EntryDate", DateTime.Now.Date);
			//Verbindung öffnen.
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			//Verbindung schliessen
			myCommand.Connection.Close();


			// The division and hierarchy rows follow the same order and parent chain as in
			// newCustomer.
			int newDivisionID = CTlz.GetNewIDFromTable("CIS_DIVISION", "CIS");
			if (newDivisionID == 0)
				newDivisionID = 1;

			SQLstring = "INSERT INTO cis_division(id, customer_id, description, division_no, cost_key, dockey, docseparator, usefordocname, usefordocnumber,customer_member_id, pos) VALUES(" +
				newDivisionID +
				", " +
				NextCustomerID +
				", '-----','','','','',0,0,-1,0)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			int newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			int tmpHierarchyID;
			if (newHierarchyID == 0)
				newHierarchyID = 1;

			// Root
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader) values(" +
				newHierarchyID + "," +
				NextCustomerID +
				", -1, -1, -1, '', 0, 0, 0, 1)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();
			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			// Geschäftsführung
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader) values(" +
				newHierarchyID +
				", -1, -1, -1, " + tmpHierarchyID + ", 'Geschäftsführung', 0, 0, 0, 0)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			// Geschäftsbereich
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader) values(" +
				newHierarchyID + ", -1, -1, -1, " + tmpHierarchyID + ", 'Gesch.Ber.', 0, 0, 0, 0)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", "CIS");
			// Abteilung
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader) values(" +
				newHierarchyID + ", " + NextCustomerID + ", " + newDivisionID + ", -1, " +
				tmpHierarchyID + ", '-----', 0, 0, 0, 0)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			// ID is set before CustomerNo on purpose. If the object has autoUpdate on, the
			// CustomerNo setter writes to the new row rather than to the old ID.
			CarryInCustomerObject.ID = NextCustomerID;
			CarryInCustomerObject.CustomerNo =  CustomerNO;
		}

		// der gleiche neue kund, nur diesmal den conname.
		public static Customer newCustomer(CustomerMember editor, string _conName)
		{
			// Follows the same sequence as newCustomer(CustomerMember), but every statement and ID
			// lookup uses _conName as given, so an empty string is not replaced by "CIS" as in the
			// two-argument constructor. It also names the customer 'NN', labels the Abteilung
			// 'Abtlg. NN' with HAS_CHILD 1, and adds a dummy member with its own hierarchy row
			// below it.
			Connector CTlz = new Connector();
			//testen ob editor 
			if (editor == null)
				return null;

			string SQLstring = "SELECT max(CUSTOMER_NO) as MaxNo from CIS_CUSTOMER";

			int CustomerNO = 0;
			SqlCommand myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Connection.Open();
			SqlDataReader myReader = myCommand.ExecuteReader();
			if (myReader.HasRows)
			{
				while (myReader.Read())
				{
					if (!myReader.IsDBNull(0))
						CustomerNO = Convert.ToInt32(myReader["MaxNo"]);
				}
			}
			myCommand.Connection.Close();

			CustomerNO += 1;

			// GetNewIDFromTable gets the same _conName, so the IDs come from the database the rows
			// are inserted into.
			int NextCustomerID = CTlz.GetNewIDFromTable("CIS_CUSTOMER", _conName);
			if (NextCustomerID == 0)
				NextCustomerID = 1;

			// NAME is set to 'NN' here, unlike in the other newCustomer.
			SQLstring = "INSERT INTO CIS_CUSTOMER (ID, NAME, CUSTOMER_NO, INT_NO, COUNTRY_ID, TYPE_ID, CREDITOR_NO, DEBITOR_NO, PO_ZIP, ZIP, INTERNET,  PHONE, FAX, NOTICE, ENTRY_DATE, EDITOR, FLAG_PROVIDER, FLAG_MAINTENANCE, FLAG_OWNER, FLAG_SUPPLIER, FLAG_MANUFACTURER, UP_EDITOR_ID,FLAG_MANDANT) VALUES (" +
				NextCustomerID + ", 'NN', " + CustomerNO + ", " + CustomerNO + ", 0, 2,0,0,'','','','','','Kundenerfassung', @EntryDate, @Editor, 0,0,0,0,0, " + editor.ID + ", 0)";

			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Parameters.AddWithValue("@Editor", SqlText(editor.Surname));
			myCommand.Parameters.AddWithValue("@EntryDate", DateTime.Now.Date);
			//Verbindung öffnen.
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			//Verbindung schliessen
			myCommand.Connection.Close();

			int newDivisionID = CTlz.GetNewIDFromTable("CIS_DIVISION", _conName);
			if (newDivisionID == 0)
				newDivisionID = 1;

			SQLstring = "INSERT INTO cis_division(id, customer_id, description, division_no, cost_key, dockey, docseparator, usefordocname, usefordocnumber,customer_member_id, pos) VALUES(" +
				newDivisionID +
				", " +
				NextCustomerID +
				", '-----','','','','',0,0,-1,0)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			int newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", _conName);
			int tmpHierarchyID;
			if (newHierarchyID == 0)
				newHierarchyID = 1;

			// Root
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader,NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID + "," +
				NextCustomerID +
				", -1, -1, -1, '', 0, 0, 0, 1,0,1)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();
			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", _conName);
			// Geschäftsführung
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader,NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID +
				", -1, -1, -1, " + tmpHierarchyID + ", 'Geschäftsführung', 0, 0, 0, 0,1,1)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", _conName);
			// Geschäftsbereich
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader,NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID + ", -1, -1, -1, " + tmpHierarchyID + ", 'Gesch.Ber.', 0, 0, 0, 0,2,1)";
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_HIERARCHY", _conName);
			// Abteilung
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader,NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID + ", " + NextCustomerID + ", " + newDivisionID + ", -1, " +
				tmpHierarchyID + ", 'Abtlg. NN', 0, 0, 0, 0,3,1)";
			// HAS_CHILD is 1 here because the member's hierarchy row is attached below this one.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			// The member's hierarchy row hangs under the Abteilung row. Its ID is the Abteilung ID
			// plus one instead of a new value from the connector; with an Abteilung ID of 53, the
			// member row gets 54 with parent_id 53.
			tmpHierarchyID = newHierarchyID;
			// auto increment hierarchyID
			newHierarchyID = newHierarchyID + 1;
			// The member ID is the connector's next ID plus one.
			int newMemberID = CTlz.GetNewIDFromTable("CIS_CUSTOMER_MEMBER", _conName) + 1;
			// Dummy Member anlegen

			SQLstring = "insert into CIS_CUSTOMER_MEMBER(ID, CUSTOMER_ID, CUSTOMER_NO, PHONE, FAX, EDITOR, UP_DATE, SURNAME, DIVISION_ID, TITLE, MEMBER_STATE) values\t(" +
				newMemberID + ", " + NextCustomerID + ", " + CustomerNO + ",'', '', @Editor, @update, 'Dummy', " + newHierarchyID + ", 'Herr', 'Aktiv')";
			// DIVISION_ID of the member receives newHierarchyID, the ID its hierarchy row gets
			// next, and CUSTOMER_NO repeats the new customer number. SURNAME 'Dummy', TITLE 'Herr'
			// and MEMBER_STATE 'Aktiv' are fixed values.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Parameters.AddWithValue("@Editor", SqlText(editor.Surname));
			myCommand.Parameters.AddWithValue("@update", DateTime.Now.Date);
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();

			// Member Hierarchy
			SQLstring = "insert into cis_customer_hierarchy(id, customer_id, division_id, customer_member_id, parent_id, text_de, flag_mainchief, flag_groupchief, flag_leader, flag_has_leader,NODE_TYPE, HAS_CHILD) values(" +
				newHierarchyID + ", -1, -1, " + newMemberID + ", " +
				tmpHierarchyID + ", '', 0, 0, 0, 0,5,0)";
			// This fifth row has NODE_TYPE 5 and HAS_CHILD 0 and links the dummy member through
			// customer_member_id; its customer_id and division_id are -1.
			myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(_conName)));
			myCommand.Connection.Open();
			myCommand.ExecuteNonQuery();
			myCommand.Connection.Close();


			// The returned object uses _conName, like the rows above.
			Customer NewCustomer = new Customer();
			// conName is set through the field because it has no public setter. The returned
			// object then reads and writes through _conName.
			NewCustomer.conName = _conName;
			NewCustomer.ID = NextCustomerID;
			NewCustomer._CustomerNo = CustomerNO;
			return NewCustomer;
		}

		/// <summary>
		/// Gibt ein Datatable mit den CustomerMembers zurück
		/// </summary>
		/// <returns>DataTable</returns>
		[Browsable(false)]
		public DataTable GetCustomerMemberDataTable
		{
			get
			{
				// A new DataTable is built on every read of this property.
				return CreateCMDT();
			}
		}

		/// <summary>
		/// Builds the table from CustomerMemberData, which may trigger the lazy member load. Column
		/// positions 0 to 6 match the dr[] indices below.
		/// </summary>
		internal DataTable CreateCMDT()
		{
			DataTable dt = new DataTable("CMember");
			DataColumn column = new DataColumn("ID", typeof(System.Int32));
			DataColumn column1 = new DataColumn("TITLE", typeof(System.String));
			DataColumn column2 = new DataColumn("TITLE2", typeof(System.String));
			DataColumn column3 = new DataColumn("FIRSTNAME", typeof(System.String));
			DataColumn column4 = new DataColumn("SURNAME", typeof(System.String));
			DataColumn column5 = new DataColumn("PHONE", typeof(System.String));
			DataColumn column6 = new DataColumn("EMAIL", typeof(System.String));

			dt.Columns.Add(column);
			dt.Columns.Add(column1);
			dt.Columns.Add(column2);
			dt.Columns.Add(column3);
			dt.Columns.Add(column4);
			dt.Columns.Add(column5);
			dt.Columns.Add(column6);

			// The loop reads CustomerMemberData on each access, but the getter loads only once and
			// then returns the cached collection. If loading failed, the table has its columns but
			// no rows.
			for (int i = 0; i < CustomerMemberData.Count; i++)
			{
				DataRow dr = dt.NewRow();
				// ContactData supplies the phone number and e-mail address for the last two
				// columns.
				dr[0] = CustomerMemberData[i].ID;
				dr[1] = CustomerMemberData[i].Title;
				dr[2] = CustomerMemberData[i].Title2;
				dr[3] = CustomerMemberData[i].FirstName;
				dr[4] = CustomerMemberData[i].Surname;
				dr[5] = CustomerMemberData[i].ContactData.Phone;
				dr[6] = CustomerMemberData[i].ContactData.Email;
				dt.Rows.Add(dr);
			}

			return dt;
		}



		#endregion

		#region public Methods

		/// <summary>
		/// Holt die Kundendaten aus der DB
		/// </summary>
		internal void FillCustomer()
		{
			// Reads the row with the current _ID over conName and copies each column into its
			// field, replacing NULL with a default. The fields are written directly rather than
			// through the setters, so nothing is written back even when autoUpdate is on.
			string SQLstring = "";


			// The IsDBNull checks below use column positions while the values are read by name or
			// alias, so the SELECT order must stay as it is, from 0 ID through 26 SHORT_NAME. The
			// LEFT JOIN keeps customers whose COUNTRY_ID has no CIS_COUNTRY row; COUNTRY_DE is
			// then NULL and Country becomes "".
			SQLstring = "SELECT CIS_CUSTOMER.ID, CIS_CUSTOMER.CUSTOMER_NO, CIS_CUSTOMER.ICS_NO, CIS_CUSTOMER.CREDITOR_NO, " +
				"CIS_CUSTOMER.DEBITOR_NO, CIS_CUSTOMER.NAME, CIS_CUSTOMER.POSTBOX, CIS_CUSTOMER.PO_ZIP, CIS_CUSTOMER.ADDRESS, " +
				"CIS_CUSTOMER.ZIP, CIS_CUSTOMER.REGION, CIS_CUSTOMER.CITY, CIS_CUSTOMER.PHONE, CIS_CUSTOMER.FAX, " +
				"CIS_CUSTOMER.INTERNET, CIS_CUSTOMER.EMAIL, CIS_CUSTOMER.NOTICE, " +
				"CIS_CUSTOMER.COUNTRY_ID as countryid, CIS_COUNTRY.COUNTRY_DE, CIS_CUSTOMER.ACTION_HISTORY AS history, CIS_CUSTOMER.TYPE_ID AS type, " +
				"CIS_CUSTOMER.CATCHWORD AS catchword, CIS_CUSTOMER.LOCK_ID as lockid, CIS_CUSTOMER.FLAG_MANDANT as mandant, CIS_CUSTOMER.FLAG_MAINTENANCE as wartung, CIS_CUSTOMER.STANDARD_PROJECT_ID" + 
				", CIS_CUSTOMER.SHORT_NAME " +
				"FROM         CIS_CUSTOMER LEFT JOIN CIS_COUNTRY ON CIS_CUSTOMER.COUNTRY_ID = CIS_COUNTRY.ID where CIS_CUSTOMER.ID = "+_ID+";";

			SqlCommand myCommand = new SqlCommand(SQLstring, new SqlConnection(CTlz.ConnStringSQL(conName)));
			try
			{ 
				myCommand.Connection.Open();
			}
			catch (Exception )
			{ 
				// If the connection cannot be opened, the method returns quietly, and Ready is not
				// set.
				return; 
			}
			SqlDataReader myReader = myCommand.ExecuteReader();
			// With no matching row, for example ID -1, the fields keep the defaults the
			// constructor set.
			if (myReader.HasRows)
			{
				while (myReader.Read())
				{
					// NULL defaults: CustomerNo -1; CreditorNo, DebitorNo, TypeID and LockID 0;
					// CountryID and StandardSystemID -1; strings ""; flags false.
					if(!myReader.IsDBNull(1))
						this._CustomerNo = Convert.ToInt32(myReader["CUSTOMER_NO"]);
					else
						this._CustomerNo = -1;

					if(!myReader.IsDBNull(2))
						this._ICSNo = myReader["ICS_NO"].ToString();
					else
						this._ICSNo = "";

					if(!myReader.IsDBNull(3))
						this._CreditorNo = Convert.ToInt32(myReader["CREDITOR_NO"]);
					else
						this._CreditorNo = 0;

					if(!myReader.IsDBNull(4))
						this._DebitorNo = Convert.ToInt32(myReader["DEBITOR_NO"]);
					else
						this._DebitorNo = 0;

					if(!myReader.IsDBNull(5))
						this._Name = myReader["NAME"].ToString();
					else
						this._Name = "";

					if(!myReader.IsDBNull(6))
						this._PostBox = myReader["POSTBOX"].ToString();
					else
						this._PostBox = "";

					if(!myReader.IsDBNull(7))
						this._PostBoxZip = myReader["PO_ZIP"].ToString();
					else
						this._PostBoxZip = "";

					if(!myReader.IsDBNull(8))
						this._Address = myReader["ADDRESS"].ToString();
					else
						this._Address = "";

					if(!myReader.IsDBNull(9))
						this._ZIP = myReader["ZIP"].ToString();
					else
						this._ZIP = "";

					if(!myReader.IsDBNull(10))
						this._Region = myReader["REGION"].ToString();
					else
						this._Region = "";

					if(!myReader.IsDBNull(11))
						this._City = myReader["CITY"].ToString();
					else
						this._City = "";

					if(!myReader.IsDBNull(12))
						this._Phone = myReader["PHONE"].ToString();
					else
						this._Phone = "";

					if(!myReader.IsDBNull(13))
						this._Fax = myReader["FAX"].ToString();
					else
						this._Fax = "";

					if(!myReader.IsDBNull(14))
						this._WebSite = myReader["INTERNET"].ToString();
					else
						this._WebSite = "";

					if(!myReader.IsDBNull(15))
						this._EMail = myReader["EMAIL"].ToString();
					else
						this._EMail = "";

					if(!myReader.IsDBNull(16))
						this._Notice = myReader["NOTICE"].ToString();
					else
						this._Notice = "";

					if(!myReader.IsDBNull(17))
						this._CountryID = Convert.ToInt32(myReader["countryid"]);
					else
						this._CountryID = -1;

					if(!myReader.IsDBNull(18))
						this._Country = myReader["COUNTRY_DE"].ToString();
					else
						this._Country = "";

					if(!myReader.IsDBNull(19))
						this._ActionHistory = myReader["history"].ToString();
					else
						this._ActionHistory = "";

					if(!myReader.IsDBNull(20))
						this._TypeID = Convert.ToInt32(myReader["type"]);
					else
						this._TypeID = 0;

					// LockID at position 22 is read before Catchword at 21. The order of these two
					// reads does not matter, since each uses its own index and name.
					if(!myReader.IsDBNull(22))
						this._LockID = Convert.ToInt32(myReader["lockid"]);
					else
						this._LockID = 0;

					if(!myReader.IsDBNull(21))
						this._Catchword = myReader["catchword"].ToString();
					else
						this._Catchword = "";

					// For a bit or integer column, 1 gives true and 0 gives false.
					if(!myReader.IsDBNull(23))						
						this._FlagMandant = Convert.ToBoolean(myReader["mandant"]);
					else
						this._FlagMandant = false;

					if(!myReader.IsDBNull(24))						
						this._FlagMaintenance = Convert.ToBoolean(myReader["wartung"]);
					else
						this._FlagMaintenance = false;

					if(!myReader.IsDBNull(25))
						this._StandardSystemID = Convert.ToInt32(myReader["STANDARD_PROJECT_ID"]);
					else
						this._StandardSystemID = -1;

					if(!myReader.IsDBNull(26))
						this._ShortName = myReader["SHORT_NAME"].ToString();
					else
						this._ShortName = "";
				}
			}
			// When FillCustomer runs inside a constructor, no handler can be subscribed yet, so
			// the CollectionLoaded raised during construction reaches nobody. Only later calls to
			// FillCustomer or later assignments to Ready reach handlers.
			myCommand.Connection.Close();

			// Set, and the event raised, even when no row was found.
			this.Ready = true;
		}


		/// <summary>
		/// Holt das FirmenLogo aus der DB
		/// </summary>
		/// <returns>Ort wo das File hinkopiert wird</returns>
		public static string getCustomerLogo(int CustomerID)
		{
			// Writes the LOGO_BIN of the customer to MandantLogo<ID>.jpg in the user's Personal
			// folder and returns that path. It returns "" when there is no row, the column is
			// NULL, the bytes fail the format check or the array is empty. For CustomerID 17 the
			// file is MandantLogo17.jpg. This overload reads over "CIS".
			Connector CTlz = new Connector();

			string tmpFila = "";

			string tempDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			string FullPath = tempDir + @"\MandantLogo" + Convert.ToString(CustomerID) + ".jpg";

			// The old file is deleted first, so a stale logo is never returned. This also matters
			// because OpenOrCreate does not truncate an existing file.
			if (File.Exists(FullPath))
				System.IO.File.Delete(FullPath);

			string SQLstring = "SELECT LOGO_BIN FROM CIS_CUSTOMER WHERE ID= " + CustomerID;

			SqlConnection myConnection = new SqlConnection(CTlz.ConnStringSQL("CIS"));
			SqlCommand myCommand = new SqlCommand(SQLstring, myConnection);

			myConnection.Open();
			SqlDataReader myReader = myCommand.ExecuteReader();
			if (myReader.HasRows)
			{
				while (myReader.Read())
				{
					if (!myReader.IsDBNull(0))
					{
						// GetValue returns the whole binary value as one byte array.
						byte[] FirmaArray = (byte[])myReader.GetValue(0);

						//prüfen ob das logo .net unterstützt
						if (CalvoZo.Graphical.Imaging.FormatIsNetSupported(FirmaArray))
						{
							// OpenOrCreate heißt das die Datai geöffnet wird
							// write bedeutet, dass in die Datei geschrieben wird
							System.IO.FileStream fs = new System.IO.FileStream(FullPath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);

							// An empty array would leave an empty file behind, so the file is
							// removed and "" is returned.
							if (FirmaArray.Length == 0)
							{
								fs.Close();
								System.IO.File.Delete(FullPath);
							}
							else
							{
								// The whole array is written in a single call.
								fs.Write(FirmaArray, 0, FirmaArray.Length);
								fs.Close();
								tmpFila = FullPath;								
							}
						}
					}
				}
			}
			else
				tmpFila = "";
			myConnection.Close();

			return tmpFila;

		}


		/// <summary>
		/// Holt das FirmenLogo aus der DB
		/// </summary>
		/// <returns>Ort wo das File hinkopiert wird</returns>
		public static string getCustomerLogo(int CustomerID, string _conName)
		{
			// Works like getCustomerLogo(int) but reads over _conName. Both overloads use the same
			// file name, so a call for the same ID through either one replaces the file the other
			// wrote.
			Connector CTlz = new Connector();

			string tmpFila = "";

			string tempDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			string FullPath = tempDir + @"\MandantLogo" + Convert.ToString(CustomerID) + ".jpg";

			if (File.Exists(FullPath))
				System.IO.File.Delete(FullPath);

			string SQLstring = "SELECT LOGO_BIN FROM CIS_CUSTOMER WHERE ID= " + CustomerID;

			SqlConnection myConnection = new SqlConnection(CTlz.ConnStringSQL(_conName));
			SqlCommand myCommand = new SqlCommand(SQLstring, myConnection);

			myConnection.Open();
			SqlDataReader myReader = myCommand.ExecuteReader();
			if (myReader.HasRows)
			{
				while (myReader.Read())
				{
					if (!myReader.IsDBNull(0))
					{
						byte[] FirmaArray = (byte[])myReader.GetValue(0);

						//prüfen ob das logo .net unterstützt
						if (CalvoZo.Graphical.Imaging.FormatIsNetSupported(FirmaArray))
						{
							// OpenOrCreate heißt das die Datai geöffnet wird
							// write bedeutet, dass in die Datei geschrieben wird
							System.IO.FileStream fs = new System.IO.FileStream(FullPath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);

							if (FirmaArray.Length == 0)
							{
								fs.Close();
								System.IO.File.Delete(FullPath);
							}
							else
							{
								fs.Write(FirmaArray, 0, FirmaArray.Length);
								fs.Close();
								tmpFila = FullPath;
							}
						}
					}
				}
			}
			else
				tmpFila = "";
			myConnection.Close();

			return tmpFila;

		}

		/// <summary>
		/// Holt die zare Memberids heraus
		/// </summary>
		/// <param name="customerID"></param>
		/// <returns></returns>
		public static ArrayList getCustomerMember4CustomerID(int customerID)
		{
			// Returns the IDs of all CIS_CUSTOMER_MEMBER rows with this CUSTOMER_ID, read over
			// "CIS", as boxed values in reader order. No matching rows give an empty list.
			Connector CTlz = new Connector();

			string sqlString = "SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE CUSTOMER_ID = " + customerID;
			ArrayList tmpList = new ArrayList();

			SqlCommand myCommand = new SqlCommand(sqlString, new SqlConnection(CTlz.ConnStringSQL("CIS")));

			try
			{
				myCommand.Connection.Open();

				SqlDataReader myReader = myCommand.ExecuteReader();

				if (myReader.HasRows)
				{
					while (myReader.Read())
						tmpList.Add(myReader["ID"]);
				}
				myCommand.Connection.Close();
			}
			catch 
			{
				// Any failure, including a failure to connect, is rethrown as a DataException
				// without the original exception.
				throw new DataException("Fehler vom fetchen der informationen");
			}
			return tmpList;
		}

		/// <summary>
		/// Gibt die Kunden-ID zur ICS-Nummer zurück
		/// </summary>
		/// <param name="icsNo">Die ICS-Nummer die gesucht wird</param>
		private int getCustomerID4ICSNo(string icsNo)
		{
			// Looks up the row by ICS_NO through a parameter. SqlText turns a null icsNo into "",
			// which matches rows holding an empty ICS_NO but not rows where it is NULL.
			string sqlString = "SELECT ID FROM dbo.CIS_CUSTOMER WHERE ICS_NO = @ICSNo";

			SqlCommand myCommand = new SqlCommand(sqlString, new SqlConnection(CTlz.ConnStringSQL("CIS")));
			myCommand.Parameters.AddWithValue("@ICSNo", SqlText(icsNo));
			myCommand.Connection.Open();
			SqlDataReader myReader = myCommand.ExecuteReader();
			int _ReturnValue = -1;
			if (myReader.HasRows)
			{
				// When several rows share the ICS number, each Read overwrites the value, so the
				// ID of the last row returned wins. The query has no ORDER BY, so the server
				// decides which row that is.
				while (myReader.Read())
				{
					_ReturnValue = Convert.ToInt32(myReader["ID"]);
				}
			}
			myCommand.Connection.Close();

			// Stays -1 when no row matches.
			return _ReturnValue;
		}

		#endregion

	}
}
