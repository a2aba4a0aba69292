/*
 * DivisionInformation holds one row of CIS_CUSTOMER_HIERARCHY as properties. The default
 * constructor only sets defaults, while the two ID constructors set defaults and then call
 * FillDivisionData at once. FillDivisionData opens a SQL connection through a string that
 * PlanetTools.Connector resolves from the stored connection name. It copies the row's columns into
 * the fields and sets Ready. If the connection can't be opened, the method returns early, so the
 * fields keep their defaults and Ready stays false.
 */
using System;
using System.ComponentModel;
using System.Data;
using SqlServer = System.Data.SqlClient;

//für tooltip
namespace CustomerInformationLib { 
    [Serializable()]
    public class DivisionInformation {
		bool _Ready;
		string _CostKey;
		string _Description;
		string conName;
		string _DivisionNo;
		int _ID;
		int _ParentID;
		string _ShortText;
		string _Dockey;
		string _DccRange;
		string _Docseparator;
		int _Usefordocname;
		int _Usefordocnumber;
        /// <summary>
        /// Resolves a connection name such as "CIS" into the SQL connection string that
        /// FillDivisionData uses; it is skipped when the object is serialized.
        /// </summary>
        [NonSerialized] private PlanetTools.Connector CTlz = new PlanetTools.Connector();
        /// <summary>
        /// Touches no database; -1 in ID and ParentID marks them as unset, and the connection name
        /// defaults to "CIS".
        /// </summary>
        public  DivisionInformation()
		{
			_ID=-1;
			_CostKey="";
			_Description="";
			_DivisionNo="";
			_DccRange="";
			_Dockey="";
			_Docseparator="";
			_ParentID=-1;
			_ShortText="";
			_Usefordocname=0;
			_Usefordocnumber=0;
            conName = "CIS";
		}
		public  DivisionInformation(Int32 divisionID)
		{
			_ID=divisionID;
			_CostKey="";
			_Description="";
			_DivisionNo="";
			_DccRange="";
			_Dockey="";
			_Docseparator="";
			_ParentID=-1;
			_ShortText="";
			_Usefordocname=0;
			_Usefordocnumber=0;
            conName = "CIS";
			FillDivisionData();
		}
        public DivisionInformation(Int32 divisionID, string _conName)
        {
            _ID = divisionID;
            _CostKey = "";
            _Description = "";
            _DivisionNo = "";
            _DccRange = "";
            _Dockey = "";
            _Docseparator = "";
            _ParentID = -1;
            _ShortText = "";
            _Usefordocname = 0;
            _Usefordocnumber = 0;
            // Only an empty string falls back to "CIS"; null fails this comparison and is kept as
            // the connection name.
            conName = _conName == string.Empty ? "CIS" : _conName;
            FillDivisionData();
        }
        /// <summary>
        /// Only FillDivisionData sets this to true, after its connection opened.
        /// </summary>
        [CategoryAttribute(""),
		DescriptionAttribute(""),
		BrowsableAttribute(false)]
		public bool Ready
		{
			get{return _Ready;}
			set{ _Ready = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public string CostKey
		{
			get{return _CostKey;}
			set{ _CostKey = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public string Description
		{
			get{return _Description;}
			set{ _Description = value;}
		}
        public string m_conName
        {
            get { return conName; }
        }
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public string DivisionNo
		{
			get{return _DivisionNo;}
			set{ _DivisionNo = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute(""),
		]
		public int ID
		{
			get{return _ID;}
			set{ _ID = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public int ParentID
		{
			get{return _ParentID;}
			set{ _ParentID = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public string ShortText
		{
			get{return _ShortText;}
			set{ _ShortText = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public string Dockey
		{
			get{return _Dockey;}
			set{ _Dockey = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public string DccRange
		{
			get{return _DccRange;}
			set{ _DccRange = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public string Docseparator
		{
			get{return _Docseparator;}
			set{ _Docseparator = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public int Userfordocname
		{
			get{return _Usefordocname;}
			set{ _Usefordocname = value;}
		}
		[CategoryAttribute(""),
		DescriptionAttribute("")]
		public int Userfordocnumber
		{
			get{return _Usefordocnumber;}
			set{ _Usefordocnumber = value;}
		}
		/// <summary>
		/// The ID is an int, so concatenating it puts only digits into the WHERE clause. Open
		/// failures are swallowed; exceptions from ExecuteReader or from Convert inside the loop
		/// are handled as shown below, but an ExecuteReader exception propagates to the caller.
		/// </summary>
		public void FillDivisionData()
		{
			SqlServer.SqlConnection myConnection = new SqlServer.SqlConnection(CTlz.ConnStringSQL(conName));
			SqlServer.SqlCommand myCmd = new SqlServer.SqlCommand(
				"SELECT ID, PARENT_ID, TEXT_DE as description, SHORT_TEXT, COST_KEY, " +
				"DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DCC_RANGE " +
				"FROM CIS_CUSTOMER_HIERARCHY WHERE ID = " + ID + ""
				,myConnection);
			try 
			{
				myConnection.Open();
			}
			catch(Exception ) 
			{
				return;
			}
			// With no matching row, the fields keep their earlier values but Ready is still set to
			// true; with several rows, the last row read wins.
			SqlServer.SqlDataReader dr = myCmd.ExecuteReader();

			if(dr.HasRows)
			{
				while(dr.Read())
				{
					// The ordinal checks follow the SELECT order: 2 is description, 3 is
					// SHORT_TEXT, 4 is COST_KEY.
					if(!dr.IsDBNull(2)){ _Description = dr["description"].ToString();} else{ _Description = "";}
					if(!dr.IsDBNull(3)) 
					{ 
						// DivisionNo and ShortText both come from the same SHORT_TEXT column.
						_DivisionNo = dr["SHORT_TEXT"].ToString();
						_ShortText = dr["SHORT_TEXT"].ToString();
					}
					else
					{
						_DivisionNo = "";
						_ShortText = "";
					}
					if(!dr.IsDBNull(4)){ _CostKey = dr["COST_KEY"].ToString();} else{ _CostKey = "";}
					// A NULL column yields "" through DBNull.ToString(), so each catch here only
					// matters if reading the column throws.
					try
					{
						_Dockey = dr["DOCKEY"].ToString();
					}
					catch{ _Dockey = "";}
					try
					{
						_Docseparator = dr["DOCSEPARATOR"].ToString();
					}
					catch{_Docseparator = "";}
					try
					{
						_DccRange = dr["DCC_RANGE"].ToString();
					}
					catch{_DccRange = "";}
					try
					{
						// A NULL PARENT_ID becomes "", and Convert.ToInt32("") throws a
						// FormatException, so the value falls back to -1; "12" gives 12.
						_ParentID = Convert.ToInt32(dr["PARENT_ID"].ToString());
					}
					catch{_ParentID = -1;}
					try
					{
						// The same rule applies here: NULL or non-numeric text gives 0.
						_Usefordocname = Convert.ToInt32(dr["USEFORDOCNAME"].ToString());
					}
					catch{_Usefordocname = 0;}
					try
					{
						_Usefordocnumber = Convert.ToInt32(dr["USEFORDOCNUMBER"].ToString());
					}
					catch{_Usefordocnumber = 0;}
				}
			}
			
			myConnection.Close();
			
			Ready = true;
		}
	}

}
