/*
 * Holds one customer row from CIS_CUSTOMER, joined with its CIS_COUNTRY name, as a serializable
 * object that can load and write itself. The constructors that take an ID set defaults and then
 * call fillCustomerMainInformations, which reads the row through a connection string the Connector
 * returns for the name in conName. While autoUpdate is true, each data setter except ID stores its
 * value and then calls updateValues to write that one column at once. Otherwise changes stay in
 * memory until SaveCustomerMainInfos writes every column in a single UPDATE. Country and CountryID
 * keep each other in step through GetData lookups.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;

namespace CustomerInformationLib
{
	/// <summary>
	/// Zusammenfassung für CustomerMainInfos.
	/// </summary>
    [Serializable()]
	public class CustomerMainInfos
	{
		/// <summary>
		/// When true, the data setters write their column at once through updateValues; when false,
		/// changes stay in memory until SaveCustomerMainInfos. It starts false in every constructor
		/// and is never loaded from the database. The fill assigns backing fields directly, so
		/// loading never triggers writes either way.
		/// </summary>
		private bool _AutoUpdate;
		private string _Notice;
		private int _StandardSystemID;
		/// <summary>
		/// Supplies the connection string, looked up by conName, for every load and every write
		/// this class makes.
		/// </summary>
		[System.NonSerialized()] private PlanetTools.Connector CTlz = new PlanetTools.Connector();
		/// <summary>
		/// Connection name handed to the Connector; it defaults to "CIS" and is serialized with the
		/// object, so a deserialized copy keeps using the same connection name.
		/// </summary>
		private string conName;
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
        /// _ShortName is the one string field the constructors leave unset, so it stays null until
        /// a fill reads SHORT_NAME; SaveCustomerMainInfos sends an empty string in that case.
        /// </summary>
        private string _ShortName;
		private int _DebitorNo;
		private int _CreditorNo;
		private string _ICSNo;
		private int _CustomerNo;
		/// <summary>
		/// Key of the CIS_CUSTOMER row; every SELECT and UPDATE here filters on it, and it is never
		/// itself written to the database.
		/// </summary>
		private int _ID;
		private string _Country ;
		/// <summary>
		/// -1 means no country is known; it also stays -1 when COUNTRY_ID is NULL in the database.
		/// </summary>
		private int _CountryID ;
		private string _ActionHistory;
		private int _TypeID;
		private int _LockID;
		private bool _FlagMandant;
		private bool _FlagMaintenance;
		private string _Catchword;
		
		/// <summary>
		/// Deserialization leaves the not serialized Connector null; a new one is made here.
		/// </summary>
		[System.Runtime.Serialization.OnDeserialized()]
		private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			CTlz = new PlanetTools.Connector();
		}

		/// <summary>
		/// Initialisiert ein<see cref= "CustomerMainInfos"/> .
		/// </summary>

		public CustomerMainInfos()
		{
			// Sets defaults only and loads nothing. ID stays 0 until the caller sets it, so until
			// then every write here targets WHERE ID = 0.
			this._ActionHistory = "";
			this._Address = "";
			this._AutoUpdate=false;
			this._Catchword = "";
			this._City = "";
			this._Country = ""  ;
			this._CountryID = -1 ;
			this._CreditorNo = 0;
			this._CustomerNo = 0;
			this._DebitorNo = 0;
			this._EMail = "";
			this._Fax = "";
			this._FlagMaintenance = false;
			this._FlagMandant = false;
			this._ICSNo = "";
			this._LockID = -1;
			this._Name= "";
			this._Notice = "";
			this._Phone = "";
			this._PostBox = "";
			this._PostBoxZip = "";
			this._Region = "";
			this._TypeID = -1;
			this._WebSite = "";
			this._ZIP = "";
			this._StandardSystemID = -1;
            this.conName = "CIS";
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="__CustomerID">ID of customer</param>
		public CustomerMainInfos(int __CustomerID)
		{
			// ID must be set before the fill below, because the SELECT is built from it.
			this._ID = __CustomerID;
			this._ActionHistory = "";
			this._Address = "";
			this._AutoUpdate=false;
			this._Catchword = "";
			this._City = "";
			this._Country = ""  ;
			this._CountryID = -1 ;
			this._CreditorNo = 0;
			this._CustomerNo = 0;
			this._DebitorNo = 0;
			this._EMail = "";
			this._Fax = "";
			this._FlagMaintenance = false;
			this._FlagMandant = false;
			this._ICSNo = "";
			this._LockID = -1;
			this._Name= "";
			this._Notice = "";
			this._Phone = "";
			this._PostBox = "";
			this._PostBoxZip = "";
			this._Region = "";
			this._TypeID = -1;
			this._WebSite = "";
			this._ZIP = "";
			this._StandardSystemID = -1;
            conName = "CIS";

			// Loads the row at once; if the database cannot be reached or no row has this ID, the
			// defaults above remain, e.g. CountryID -1 and Name empty.
			fillCustomerMainInformations();
		}

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CustomerMainInfos(int __CustomerID, string _conName)
        {

            this._ID = __CustomerID;
            this._ActionHistory = "";
            this._Address = "";
            this._AutoUpdate = false;
            this._Catchword = "";
            this._City = "";
            this._Country = "";
            this._CountryID = -1;
            this._CreditorNo = 0;
            this._CustomerNo = 0;
            this._DebitorNo = 0;
            this._EMail = "";
            this._Fax = "";
            this._FlagMaintenance = false;
            this._FlagMandant = false;
            this._ICSNo = "";
            this._LockID = -1;
            this._Name = "";
            this._Notice = "";
            this._Phone = "";
            this._PostBox = "";
            this._PostBoxZip = "";
            this._Region = "";
            this._TypeID = -1;
            this._WebSite = "";
            this._ZIP = "";
            this._StandardSystemID = -1;
            // An empty name falls back to "CIS"; a null name is not equal to string.Empty, so it
            // is kept as null and passed on to the Connector as is.
            conName = (_conName == string.Empty ? "CIS" : _conName);

            fillCustomerMainInformations();
        }
		/// <summary>
		/// True, all changings read to db
		/// </summary>
		[Browsable(false)] 
		public bool autoUpdate
		{
			get{return _AutoUpdate;}
			set{_AutoUpdate=value;}
		}
		/// <summary>
		/// add notices about customers
		/// </summary>
		[Browsable(false)] 
		public string Notice
		{
			get{return _Notice;}
			set{
				   // The field is assigned before the write in both branches, so if updateValues
				   // throws, the object already holds the new value while the row keeps the old
				   // one. Every setter below follows this pattern.
				   if ( _AutoUpdate)
					{
						this._Notice = value;
						this.updateValues("Notice",this._Notice);
					}
					else
					{
						this._Notice = value;
					}
				}
		}

		public int standardSystemID
		{
			get{return _StandardSystemID;}
			set
				{
					// Stored in STANDARD_PROJECT_ID; -1 means none, both as the constructor
					// default and when the column is NULL.
					if(this._AutoUpdate)
					{
						this._StandardSystemID = value;
						this.updateValues("StandardSystemID",this._StandardSystemID);
					}
					else
					{
						this._StandardSystemID = value;
					}
				}
		}

		[Browsable(false)] 
		public string m_conName
		{
			// Read-only: the connection name is fixed by the constructor.
			get{return this.conName;}
		}

		/// <summary>
		/// Description, Category, ReadOnly and Browsable are System.ComponentModel attributes read
		/// by property grids; Browsable(false) hides a property there without changing how it
		/// behaves in code.
		/// </summary>
		[Description("Email")]
		public string eMail
		{
			get{return _EMail;}
			set
				{
					if (this.autoUpdate)
					{
						this._EMail = value;
						// The Ident strings passed to updateValues are case-sensitive switch keys,
						// so "eMail" and "catchword" must keep exactly these spellings.
						this.updateValues("eMail",this._EMail);
					}
					else
					{
						this._EMail = value;
					}
				}
		}

		[Description("Webseite")]
		public string WebSite
		{
			get{return _WebSite;}
			set
				{
					if (this.autoUpdate)
					{
						this._WebSite = value;
						this.updateValues("WebSite",this._WebSite);
					}
					else
					{
						this._WebSite = value;
					}
				}
		}

		[Description("Stadt")]
		public string City
		{
			get{return _City;}
			set
				{
					if (this.autoUpdate)
					{
						this._City = value;
						this.updateValues("City",this._City);
					}
					else
					{
						this._City = value;
					}
				}
		}

		[Description("Region")]
		public string Region
		{
			get{return _Region;}
			set
				{
					if (this.autoUpdate)
					{
						this._Region = value;
						this.updateValues("Region",this._Region);
					}
					else
					{
						this._Region = value;
					}
				}
		}

		[Description("Fax")]
		public string Fax
		{
			get{return _Fax;}
			set
				{
					if (this.autoUpdate)
					{
						this._Fax = value;
						this.updateValues("Fax",this._Fax);
					}
					else
					{
						this._Fax = value;
					}
				} 
		}

		[Description("Telefon")]
		public string Phone
		{
			get{return _Phone;}
			set
				{
					if (this.autoUpdate)
					{
						this._Phone = value;
						this.updateValues("Phone",this._Phone);
					}
					else
					{
						this._Phone = value;
					}
				}
		}

		[Description("Postfach")]
		public string PostBoxZip
		{
			get{return _PostBoxZip;}
			set
				{
					if (this.autoUpdate)
					{
						this._PostBoxZip = value;
						this.updateValues("PostBoxZip",this._PostBoxZip);
					}
					else
					{
						this._PostBoxZip = value;
					}
				}
		}

		[Description("Postfach2")]
		public string PostBox
		{
			get{return _PostBox;}
			set
				{
					if (this.autoUpdate)
					{
						this._PostBox = value;
						this.updateValues("PostBox",this._PostBox);
					}
					else
					{
						this._PostBox = value;
					}
				}
		}

		[Description("Postleitzahl")]
		public string ZIP
		{
			get{return _ZIP;}
			set
				{
					if (this.autoUpdate)
					{
						this._ZIP = value;
						this.updateValues("ZIP",this._ZIP);
					}
					else
					{
						this._ZIP = value;
					}
				}
		}

		[Description("Adresse")]
		public string Address
		{
			get{return _Address;}
			set
				{
					if (this.autoUpdate)
					{
						this._Address = value;
						this.updateValues("Address",this._Address);
					}
					else
					{
						this._Address = value;
					}
				}
		}

		[Description("Name")]
		public string Name
		{
			get{return _Name;}
			set
				{
					if (this.autoUpdate)
					{
						this._Name = value;
						this.updateValues("Name",this._Name);
					}
					else
					{
						this._Name = value;
					}
				}
		}

        [Description("")]
        [Category("Allgemeine Informationen")]
        public string ShortName
        {
            get { return _ShortName; }
            set
            {
                if (this.autoUpdate)
                {
                    this._ShortName = value;
                    this.updateValues("ShortName", this._ShortName);
                }
                else
                {
                    this._ShortName = value;
                }
            }
        }

		[Browsable(false)] 
		public int DebitorNo
		{
			get{return _DebitorNo;}
			set
				{
					if (this.autoUpdate)
					{
						this._DebitorNo = value;
						this.updateValues("DebitorNo",this._DebitorNo);
					}
					else
					{
						this._DebitorNo = value;
					}
				}
		}

		[Browsable(false)] 
		public int CreditorNo
		{
			get{return _CreditorNo;}
			set
				{
					if (this.autoUpdate)
					{
						this._CreditorNo = value;
						this.updateValues("CreditorNo",this._CreditorNo);
					}
					else
					{
						this._CreditorNo = value;
					}
				}
		}

		[Browsable(false)] 
		public string ICSNo
		{
			get{return _ICSNo;}
			set
				{
					if (this.autoUpdate)
					{
						this._ICSNo = value;
						this.updateValues("ICSNo",this._ICSNo);
					}
					else
					{
						this._ICSNo = value;
					}
				}
		}

		/// <summary>
		/// ReadOnly(true) only locks the value in a property grid; code can still set it, and with
		/// autoUpdate on this writes CUSTOMER_NO.
		/// </summary>
		[Description("Kundennr"),ReadOnly(true)] 
		public int CustomerNo
		{
			get{return _CustomerNo;}
			set
				{
					if (this.autoUpdate)
					{
						this._CustomerNo = value;
						this.updateValues("CustomerNo",this._CustomerNo);
					}
					else
					{
						this._CustomerNo = value;
					}
				}
		}

		[Browsable(false)]
		public int ID
		{
			get{return _ID;}
			// Unlike the other setters this never writes to the database; it only changes which
			// row later writes target.
			set{this._ID = value;}
		}
		
		[Description(""),Category("Adresse"),TypeConverter(typeof(CustomerInformationLib.Converter.CountryConverter))]
		public string Country
		{
			get
				{
					return(_Country);
				}
			set
				{
					// An unchanged name skips all work, avoiding both the lookup and the write.
					if (_Country!=value)
					{
						if (this.autoUpdate)
						{
							_Country = value;
							// The ID is looked up before the write because the table stores
							// COUNTRY_ID, not the name, which is why updateValues is called with
							// "CountryID".
							_CountryID = GetData.GetCountryID(this._Country,this.m_conName);
							this.updateValues("CountryID",this._CountryID);
						}
						else
						{
							_Country = value;
							_CountryID = GetData.GetCountryID(this._Country,this.m_conName);
						}
					}
				}
		}
		
		
		[Browsable(false)]
		public int CountryID
		{
			get
				{
					return(_CountryID);
				}
			set
				{
					// Mirror of Country: the name is refreshed from the new ID so the two stay
					// consistent, and the write again goes to COUNTRY_ID.
					if (_CountryID != value)
					{
						if (this.autoUpdate)
						{
							_CountryID=value;
							_Country=GetData.GetCountryName(_CountryID,this.m_conName);
							this.updateValues("CountryID",this._CountryID);
						}
						else
						{
							_CountryID=value;
							_Country=GetData.GetCountryName(_CountryID,this.m_conName);
						}
					}
				}
		}

		public string ActionHistory
		{
			get{return _ActionHistory;}
			set
				{
					if (this.autoUpdate)
					{
						this._ActionHistory = value;
						this.updateValues("ActionHistory",this._ActionHistory);
					}
					else
					{
						this._ActionHistory = value;
					}
				}
		}
	
		[Browsable(false)]
		public int TypeID
		{
			get{return _TypeID;}
			set
				{
					if (this.autoUpdate)
					{
						this._TypeID = value;
						this.updateValues("TypeID",this._TypeID);
					}
					else
					{
						this._TypeID = value;
					}
				}
		}
		
		[Browsable(false)]
		public int LockID
		{
			get{return _LockID;}
			set
				{
					if (this.autoUpdate)
					{
						this._LockID = value;
						this.updateValues("LockID",this._LockID);
					}
					else
					{
						this._LockID = value;
					}
				}
		}

		[Browsable(false)]
		public bool FlagMandant
		{
			get{return _FlagMandant;}
			set
				{
					// FlagMandant and FlagMaintenance are written by updateValues as literal 1 or
					// 0 rather than through the text parameter.
					if (autoUpdate)
					{
						_FlagMandant = value;
						this.updateValues("FlagMandant",this._FlagMandant);
					}
					else
					{
						this._FlagMandant = value;
					}
				}
		}

		[Browsable(false)]
		public bool FlagMaintenance
		{
			get{return _FlagMaintenance;}
			set
				{
					if (this.autoUpdate)
					{
						this._FlagMaintenance = value;
						this.updateValues("FlagMaintenance",this._FlagMaintenance);
					}
					else
					{
						this._FlagMaintenance = value;
					}
				}
		}

		[Browsable(false)]
		public string catchword
		{
			get{return _Catchword;}
			set
				{
					if (this.autoUpdate)
					{
						this._Catchword = value;
						this.updateValues("catchword",this._Catchword);
					}
					else
					{
						this._Catchword = value;
					}
				}
		}
	

		/// <summary>
		/// Reads the customer's row into the backing fields, bypassing the setters so nothing is
		/// written back. The SELECT joins CIS_COUNTRY to get the country name from COUNTRY_DE.
		/// </summary>
		private void fillCustomerMainInformations()
		
	{
		string sSql = "SELECT CIS_CUSTOMER.ID, CIS_CUSTOMER.CUSTOMER_NO, " +
			"CIS_CUSTOMER.ICS_NO, CIS_CUSTOMER.CREDITOR_NO, CIS_CUSTOMER.DEBITOR_NO, " +
			"CIS_CUSTOMER.NAME, CIS_CUSTOMER.POSTBOX, CIS_CUSTOMER.PO_ZIP, CIS_CUSTOMER.ADDRESS, " +
			"CIS_CUSTOMER.ZIP, CIS_CUSTOMER.REGION, CIS_CUSTOMER.CITY, CIS_CUSTOMER.PHONE, " +
			"CIS_CUSTOMER.FAX, CIS_CUSTOMER.INTERNET, CIS_CUSTOMER.EMAIL, CIS_CUSTOMER.NOTICE, " +
			"CIS_CUSTOMER.COUNTRY_ID as countryid, CIS_COUNTRY.COUNTRY_DE, " +
			"CIS_CUSTOMER.ACTION_HISTORY AS history, CIS_CUSTOMER.TYPE_ID AS type, " +
			"CIS_CUSTOMER.CATCHWORD AS catchword, CIS_CUSTOMER.LOCK_ID as lockid, " +
			"CIS_CUSTOMER.FLAG_MANDANT as mandant, CIS_CUSTOMER.FLAG_MAINTENANCE as wartung, " +
			"CIS_CUSTOMER.STANDARD_PROJECT_ID, CIS_CUSTOMER.SHORT_NAME " +
			"FROM         CIS_CUSTOMER LEFT JOIN " +
			"CIS_COUNTRY ON CIS_CUSTOMER.COUNTRY_ID = CIS_COUNTRY.ID where CIS_CUSTOMER.ID = " + this._ID + ";";
		// The connection is created anew for each call and only opened inside the try below.
		SqlCommand SqlCmd = new SqlCommand (sSql, new SqlConnection(CTlz.ConnStringSQL(conName)));
		try 
		{
			// If the connection cannot be opened, the object keeps the defaults set by the
			// constructor and no error reaches the caller, so the viewer still lists a document's
			// receivers where the database cannot be reached.
			SqlCmd.Connection.Open();
		}
		catch (Exception)
		{
			return;
		} 
		
		// The LEFT JOIN keeps a customer whose COUNTRY_ID has no CIS_COUNTRY row; its country
		// name is then empty.
		SqlDataReader DtaRead = SqlCmd.ExecuteReader();
		// With no matching row nothing is assigned and the defaults stay. The loop assigns most
		// fields for each row, so if several rows came back the last one would win.
		if (DtaRead.HasRows)
		{
			while (DtaRead.Read())
			{
				// IsDBNull takes column ordinals in SELECT order, while values are read by column
				// name or alias, so reordering the SELECT list means updating these ordinals.
				// Ordinal 0, the ID, is not read back. A NULL CUSTOMER_NO gives -1, unlike the
				// constructor default of 0.
				if ( DtaRead.IsDBNull(1) == false )
					{this._CustomerNo = System.Convert.ToInt32(DtaRead["CUSTOMER_NO"]);}
				else {this._CustomerNo = -1;}
				if ( DtaRead.IsDBNull(2) == false )
					{this._ICSNo = DtaRead["ICS_NO"].ToString();}
				else {this._ICSNo = "";}
				if ( DtaRead.IsDBNull(3) == false )
					{this._CreditorNo = System.Convert.ToInt32(DtaRead["CREDITOR_NO"]);}
				else {this._CreditorNo = 0;}
				if ( DtaRead.IsDBNull(4) == false )
					{this._DebitorNo = System.Convert.ToInt32(DtaRead["DEBITOR_NO"]);}
				else {this._DebitorNo = 0;}
				if ( DtaRead.IsDBNull(5) == false )
					{this._Name = DtaRead["NAME"].ToString();}
				else {this._Name = "";}
				if ( DtaRead.IsDBNull(6) == false )
					{this._PostBox = DtaRead["POSTBOX"].ToString();}
				else {this._PostBox = "";}
				if ( DtaRead.IsDBNull(7) == false )
					{this._PostBoxZip = DtaRead["PO_ZIP"].ToString();}
				else {this._PostBoxZip = "";}
				if ( DtaRead.IsDBNull(8) == false )
					{this._Address = DtaRead["ADDRESS"].ToString();}
				else {this._Address = "";}
				if ( DtaRead.IsDBNull(9) == false )
					{this._ZIP = DtaRead["ZIP"].ToString();}
				else {this._ZIP = "";}
				if ( DtaRead.IsDBNull(10) == false )
					{this._Region = DtaRead["REGION"].ToString();}
				else {this._Region = "";}
				if ( DtaRead.IsDBNull(11) == false )
					{this._City = DtaRead["CITY"].ToString();}
				else {this._City = "";}
				if ( DtaRead.IsDBNull(12) == false )
					{this._Phone = DtaRead["PHONE"].ToString();}
				else {this._Phone = "";}
				if ( DtaRead.IsDBNull(13) == false )
					{this._Fax = DtaRead["FAX"].ToString();}
				else {this._Fax = "";}
				if ( DtaRead.IsDBNull(14) == false )
					{this._WebSite = DtaRead["INTERNET"].ToString();}
				else {this._WebSite = "";}
				if ( DtaRead.IsDBNull(15) == false )
					{this._EMail = DtaRead["EMAIL"].ToString();}
				else {this._EMail = "";}
				if ( DtaRead.IsDBNull(16) == false )
					{this._Notice = DtaRead["NOTICE"].ToString();}
				else {this._Notice = "";}
				if ( DtaRead.IsDBNull(17) == false )
					{this._CountryID = System.Convert.ToInt32(DtaRead["countryid"]);}
				else {this._CountryID = -1;}
				if ( DtaRead.IsDBNull(18) == false )
					{this._Country = DtaRead["COUNTRY_DE"].ToString();}
				else {this._Country = "";}
				if ( DtaRead.IsDBNull(19) == false )
					{this._ActionHistory = DtaRead["history"].ToString();}
				else {this._ActionHistory = "";}
				// A NULL TYPE_ID becomes 0 here although the constructors use -1, so a loaded
				// customer and a new one differ; the same holds for LOCK_ID below.
				if ( DtaRead.IsDBNull(20) == false )
					{this._TypeID = System.Convert.ToInt32(DtaRead["type"]);}
				else {this._TypeID = 0;}
				// Ordinals 22 and 21 are checked out of order, but each check still matches its
				// own column: 21 is catchword and 22 is lockid.
				if ( DtaRead.IsDBNull(22) == false )
					{this._LockID = System.Convert.ToInt32(DtaRead["lockid"]);}
				else {this._LockID = 0;}
				if ( DtaRead.IsDBNull(21) == false )
					{this._Catchword = DtaRead["catchword"].ToString();}
				else {this._Catchword = "";}
				// Convert.ToBoolean maps a bit column to true or false; a numeric value counts as
				// true when nonzero.
				if ( DtaRead.IsDBNull(23) == false )
					{this._FlagMandant = System.Convert.ToBoolean(DtaRead["mandant"]);}
				else {this._FlagMandant = false;}
				if ( DtaRead.IsDBNull(24) == false )
					{this._FlagMaintenance = System.Convert.ToBoolean(DtaRead["wartung"]);}
				else {this._FlagMaintenance = false;}
				if ( DtaRead.IsDBNull(25) == false )
					{this._StandardSystemID = System.Convert.ToInt32(DtaRead["STANDARD_PROJECT_ID"]);}
				else {this._StandardSystemID = -1;}
                if (DtaRead.IsDBNull(26) == false)
                { this._ShortName = DtaRead["SHORT_NAME"].ToString(); }
                else { this._ShortName = ""; }
			}
		}
		SqlCmd.Connection.Close();
		
	}

	private void updateValues(string Ident,object newValue)
		{
			string sSql = "";
			switch (Ident)
			
			{
				case "Notice" :
					sSql = "UPDATE CIS_CUSTOMER SET NOTICE = @value WHERE ID = " + this._ID;
					break;
				case "eMail" :
					sSql = "UPDATE CIS_CUSTOMER SET EMAIL = @value WHERE ID = " + this._ID;
					break;
				case "WebSite" :
					sSql = "UPDATE CIS_CUSTOMER SET INTERNET = @value WHERE ID = " + this._ID;
					break;
				case "City" :
					sSql = "UPDATE CIS_CUSTOMER SET CITY = @value WHERE ID = " + this._ID;
					break;
				case "Region" :
					sSql = "UPDATE CIS_CUSTOMER SET REGION = @value WHERE ID = " + this._ID;
					break;
				case "Fax" :
					sSql = "UPDATE CIS_CUSTOMER SET FAX = @value WHERE ID = " + this._ID;
					break;
				case "Phone" :
					sSql = "UPDATE CIS_CUSTOMER SET PHONE = @value WHERE ID = " + this._ID;
					break;
				case "PostBoxZip" :
					sSql = "UPDATE CIS_CUSTOMER SET PO_ZIP = @value WHERE ID = " + this._ID;
					break;
				case "PostBox" :
					sSql = "UPDATE CIS_CUSTOMER SET POSTBOX = @value WHERE ID = " + this._ID;
					break;
				case "ZIP" :
					sSql = "UPDATE CIS_CUSTOMER SET ZIP = @value WHERE ID = " + this._ID;
					break;
				case "Address" :
					sSql = "UPDATE CIS_CUSTOMER SET ADDRESS = @value WHERE ID = " + this._ID;
					break;
				case "Name" :
					sSql = "UPDATE CIS_CUSTOMER SET NAME = @value WHERE ID = " + this._ID;
					break;
                case "ShortName":
                    sSql = "UPDATE CIS_CUSTOMER SET SHORT_NAME = @value WHERE ID = " + this._ID;
                    break;
				case "DebitorNo" :
					// Convert.ToInt32 of the boxed int keeps the number, e.g. 4711 becomes the
					// text DEBITOR_NO = 4711; @value is still added below, but this statement does
					// not use it.
					sSql = "UPDATE CIS_CUSTOMER SET DEBITOR_NO = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + this._ID;
					break;
				case "CreditorNo" :
					sSql = "UPDATE CIS_CUSTOMER SET CREDITOR_NO = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + this._ID;
					break;
				case "ICSNo" :
					sSql = "UPDATE CIS_CUSTOMER SET ICS_NO = @value WHERE ID = " + this._ID;
					break;
				case "CustomerNo" :
					sSql = "UPDATE CIS_CUSTOMER SET CUSTOMER_NO = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + this._ID;
					break;
				// Used by both the Country and CountryID setters, always with the ID, never the
				// name.
				case "CountryID" :
					sSql = "UPDATE CIS_CUSTOMER SET COUNTRY_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + this._ID;
					break;
				case "ActionHistory" :
					sSql = "UPDATE CIS_CUSTOMER SET ACTION_HISTORY = @value WHERE ID = " + this._ID;
					break;
				case "TypeID" :
					sSql = "UPDATE CIS_CUSTOMER SET TYPE_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + this._ID;
					break;
				case "LockID" :
					sSql = "UPDATE CIS_CUSTOMER SET LOCK_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + this._ID;
					break;
				case "StandardSystemID" :
					sSql = "UPDATE CIS_CUSTOMER SET STANDARD_PROJECT_ID = " + System.Convert.ToInt32(newValue) + " WHERE ID = " + this._ID;
					break;
				case "FlagMandant" :
					// The bool is turned into a literal 1 or 0 for the column, matching how
					// SaveCustomerMainInfos writes the flags.
					if (System.Convert.ToBoolean(newValue))
					{
						sSql = "UPDATE CIS_CUSTOMER SET FLAG_MANDANT = 1 WHERE ID = " + this._ID;
					}
					else
					{
						sSql = "UPDATE CIS_CUSTOMER SET FLAG_MANDANT = 0 WHERE ID = " + this._ID;
					}
					break;
				case "FlagMaintenance" :
					if (System.Convert.ToBoolean(newValue))
					{
						sSql = "UPDATE CIS_CUSTOMER SET FLAG_MAINTENANCE = 1 WHERE ID = " + this._ID;
					}
					else
					{
						sSql = "UPDATE CIS_CUSTOMER SET FLAG_MAINTENANCE = 0 WHERE ID = " + this._ID;
					}
					break;
				case "catchword" :
					sSql = "UPDATE CIS_CUSTOMER SET CATCHWORD = @value WHERE ID = " + this._ID;
					break;
			}
			SqlCommand SqlCmd = new SqlCommand(sSql, new SqlConnection(CTlz.ConnStringSQL(this.conName)));
			// Convert.ToString on a null object yields an empty string, so a null text value is
			// stored as '' rather than NULL. For the numeric cases the parameter is supplied but
			// unreferenced.
			SqlCmd.Parameters.AddWithValue("@value", System.Convert.ToString(newValue));
			// Unlike the fill, a failure to open here is not caught and reaches the setter's
			// caller, after the field has already changed.
			SqlCmd.Connection.Open();
			SqlCmd.ExecuteNonQuery();
			SqlCmd.Connection.Close();
            SqlCmd.Dispose();
		}

		/// <summary>
		/// save customers changes
		/// </summary>
		public void SaveCustomerMainInfos()
		{
			// Writes every field in one UPDATE whatever autoUpdate is, so it persists changes made
			// while autoUpdate was false; with autoUpdate true it writes the same values again.
			string sSql = "";	
			int flagMandant = 0;
			int flagMaintenance = 0;
			// The bools become 1 or 0 because they are placed directly into the statement text.
			if ( this._FlagMandant == true)
				{flagMandant = 1;}
			else
				{flagMandant = 0;}
			if (this._FlagMaintenance == true)
				{flagMaintenance = 1;}
			else
				{flagMaintenance = 0;}
			// CUSTOMER_NO is sent as a quoted string, so SQL Server converts it back to the column
			// type. The ints, CountryID and the flags go straight into the text.
			sSql = "UPDATE CIS_CUSTOMER SET CUSTOMER_NO = '" + 
				this._CustomerNo + "', ICS_NO = @ICSNo, CREDITOR_NO = " + 
				this._CreditorNo + ", DEBITOR_NO = " + 
				this._DebitorNo + ", NAME = @Name" + 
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
				", COUNTRY_ID = " + 
				this._CountryID + ", ACTION_HISTORY = @ActionHistory" + 
				", TYPE_ID = " +
				this._TypeID + ", LOCK_ID = " + 
				this._LockID + ", CATCHWORD = @Catchword" + 
				", FLAG_MANDANT = " + 
				flagMandant + ", FLAG_MAINTENANCE = " + 
				flagMaintenance + ", SHORT_NAME = @ShortName" +
				", STANDARD_PROJECT_ID = " +
				this._StandardSystemID + " WHERE ID = " + 
				this._ID; 
			// Every text column goes through a named parameter, and each ?? turns a null field,
			// such as an unset _ShortName, into an empty string instead of leaving the parameter
			// null.
			SqlCommand SqlCmd = new SqlCommand (sSql, new SqlConnection(CTlz.ConnStringSQL(this.conName)));
			SqlCmd.Parameters.AddWithValue("@ICSNo", this._ICSNo ?? "");
			SqlCmd.Parameters.AddWithValue("@Name", this._Name ?? "");
			SqlCmd.Parameters.AddWithValue("@PostBox", this._PostBox ?? "");
			SqlCmd.Parameters.AddWithValue("@PostBoxZip", this._PostBoxZip ?? "");
			SqlCmd.Parameters.AddWithValue("@Address", this._Address ?? "");
			SqlCmd.Parameters.AddWithValue("@ZIP", this._ZIP ?? "");
			SqlCmd.Parameters.AddWithValue("@Region", this._Region ?? "");
			SqlCmd.Parameters.AddWithValue("@City", this._City ?? "");
			SqlCmd.Parameters.AddWithValue("@Phone", this._Phone ?? "");
			SqlCmd.Parameters.AddWithValue("@Fax", this._Fax ?? "");
			SqlCmd.Parameters.AddWithValue("@WebSite", this._WebSite ?? "");
			SqlCmd.Parameters.AddWithValue("@EMail", this._EMail ?? "");
			SqlCmd.Parameters.AddWithValue("@Notice", this._Notice ?? "");
			SqlCmd.Parameters.AddWithValue("@ActionHistory", this._ActionHistory ?? "");
			SqlCmd.Parameters.AddWithValue("@Catchword", this._Catchword ?? "");
			SqlCmd.Parameters.AddWithValue("@ShortName", this._ShortName ?? "");
			// Open and execute are not guarded, so connection or SQL errors reach the caller,
			// unlike in fillCustomerMainInformations.
			SqlCmd.Connection.Open();
			SqlCmd.ExecuteNonQuery();
			SqlCmd.Connection.Close();
		}
	}
}
