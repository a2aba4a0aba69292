/*
 * Loads one record of CIS_CUSTOMER_HIERARCHY, keyed by ID, into fields for its parent link, texts,
 * cost key, document key settings and DCC range. Every constructor first sets all fields to
 * defaults: -1 for the ids (when no ID is given), empty strings, and zero flags. The two
 * constructors that take an ID then call FillFBData, which reads the row over a connection string
 * that Connector builds from conName. The properties only pass values to and from the fields, so a
 * caller can set ID and call FillFBData again to reload.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PlanetTools;
using System.ComponentModel;

namespace CustomerInformationLib
{
    [Serializable()]
    public class FBInformation
    {
        #region Private fields

        /// <summary>
        /// Set to true by FillFBData once its query has run, even when no row matched; nothing in
        /// this class sets it back to false.
        /// </summary>
        private bool _Ready;
        private string _CostKey;
        private string _Dockey, _Docseparator;
        private string _Description;
        private string _ShortText;
        private string _DccRange;
        /// <summary>
        /// Passed to Connector.ConnStringSQL to build the connection string; defaults to "CIS".
        /// </summary>
        private string conName;
        private string _FBNo;
        private int _ID;
        private int _ParentID;
        private int _Userfordocname;
        /// <summary>
        /// The NonSerialized attribute at the end of this line applies to the Connector field
        /// below, so CTlz is left out when the object is serialized.
        /// </summary>
        private int _Userfordocnumber; [NonSerialized()]
        Connector CTlz = new Connector();

        #endregion

        #region Constructor

        public FBInformation()
        {
            // No query runs here, so this instance keeps these defaults until ID is set and
            // FillFBData is called.
            this._ID = -1;
            this._CostKey = "";
            this._Description = "";
            this._FBNo = "";
            this._DccRange = "";
            this._Dockey = "";
            this._Docseparator = "";
            this._ParentID = -1;
            this._ShortText = "";
            this._Userfordocname = 0;
            this._Userfordocnumber = 0;
            this.conName = "CIS";
        }

        public FBInformation(int FB_ID)
        {
            this._ID = FB_ID;
            this._CostKey = "";
            this._Description = "";
            this._FBNo = "";
            this._DccRange = "";
            this._Dockey = "";
            this._Docseparator = "";
            this._ParentID = -1;
            this._ShortText = "";
            this._Userfordocname = 0;
            this._Userfordocnumber = 0;
            this.conName = "CIS";
            FillFBData();
        }

        public FBInformation(int FB_ID, string _conName)
        {
            this._ID = FB_ID;
            this._CostKey = "";
            this._Description = "";
            this._FBNo = "";
            this._DccRange = "";
            this._Dockey = "";
            this._Docseparator = "";
            this._ParentID = -1;
            this._ShortText = "";
            this._Userfordocname = 0;
            this._Userfordocnumber = 0;
            // An empty name falls back to "CIS"; a null name fails the comparison and is stored as
            // null, then passed on to ConnStringSQL.
            this.conName = (_conName == string.Empty ? "CIS" : _conName);
            FillFBData();
        }

        #endregion

        #region Public properties

        [Description("")]
        [Category("")]
        [Browsable(false)]
        public bool Ready
        {
            get { return _Ready; }
            set { _Ready = value; }
        }

        [Category("")]
        [Description("")]
        public string CostKey
        {
            get { return _CostKey; }
            set { _CostKey = value; }
        }

        [Description("")]
        [Category("")]
        public string Dockey
        {
            get { return _Dockey; }
            set { _Dockey = value; }
        }

        [Description("")]
        [Category("")]
        public string Docseparator
        {
            get { return _Docseparator; }
            set { _Docseparator = value; }
        }

        [Category("")]
        [Description("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        [Category("")]
        [Description("")]
        public string ShortText
        {
            get { return _ShortText; }
            set { _ShortText = value; } 
        }

        [Description("")]
        [Category("")]
        public string DccRange
        {
            get { return _DccRange; }
            set { _DccRange = value; }
        }

        /// <summary>
        /// Read-only, so the connection name can only be chosen through the constructor.
        /// </summary>
        public string m_conName
        {
            get { return conName; }
        }

        [Description("")]
        [Category("")]
        public string FBNo
        {
            get { return _FBNo; }
            set { _FBNo = value; }
        }

        [Description("")]
        [Category("")]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [Description("")]
        [Category("")]
        public int ParentID
        {
            get { return _ParentID; }
            set { _ParentID = value; }
        }

        [Category("")]
        [Description("")]
        public int Usefordocname
        {
            get { return _Userfordocname; }
            set { _Userfordocname = value; }
        }

        [Description("")]
        [Category("")]
        public int Usefordocnumber
        {
            get { return _Userfordocnumber; }
            set { _Userfordocnumber = value; }
        }

        #endregion

        #region Public functions

        public void FillFBData()
        {
            // The integer ID is written straight into the query text, so ID 42 gives "WHERE ID =
            // 42"; the ID column itself is selected but never read back.
            SqlCommand cmd = new SqlCommand("SELECT ID, PARENT_ID, " +
                "TEXT_DE as description, SHORT_TEXT, COST_KEY, DOCKEY, DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, " +
                "DCC_RANGE FROM CIS_CUSTOMER_HIERARCHY WHERE ID = " + 
                ID + "", new SqlConnection(CTlz.ConnStringSQL(conName)));

			// Failed attempt to open the database connection signals
			// to abort the fetch operation.
            try
            {
                cmd.Connection.Open();
            }
            catch (Exception ex)
            {
                // Returning here skips setting Ready, so the fields keep their earlier values and
                // callers can tell that no load happened.
                return;
            }

            SqlDataReader rd = cmd.ExecuteReader();
            // When no row matches, the fields keep their values from before the call, which after
            // construction are the defaults, yet Ready still becomes true.
            if (rd.HasRows)
            {
                // If several rows share the ID, each one overwrites the fields, so the last row
                // read wins.
                while (rd.Read())
                {
                    // The null checks use column ordinals and the reads use names, so the SELECT
                    // order must stay ID, PARENT_ID, description, SHORT_TEXT, COST_KEY, DOCKEY,
                    // DOCSEPARATOR, USEFORDOCNAME, USEFORDOCNUMBER, DCC_RANGE (ordinals 0 to 9).
                    if (!rd.IsDBNull(1)) { _ParentID = Convert.ToInt32(rd["PARENT_ID"]); } else { _ParentID = -1; }
                    if (!rd.IsDBNull(2)) { _Description = rd["description"].ToString(); } else { _Description = ""; }
                    // SHORT_TEXT fills both FBNo and ShortText, so after a load both hold the same
                    // text.
                    if (!rd.IsDBNull(3)) { _FBNo = rd["SHORT_TEXT"].ToString(); _ShortText = rd["SHORT_TEXT"].ToString(); } else { _FBNo = "";  _ShortText = ""; }
                    if (!rd.IsDBNull(4)) { _CostKey = rd["COST_KEY"].ToString(); } else { _CostKey = ""; }
                    if (!rd.IsDBNull(5)) { _Dockey = rd["DOCKEY"].ToString(); } else { _Dockey = ""; }
                    if (!rd.IsDBNull(6)) { _Docseparator = rd["DOCSEPARATOR"].ToString(); } else { _Docseparator = ""; }
                    // The value goes through its string form into Convert.ToInt32, so text that is
                    // not numeric throws a FormatException.
                    if (!rd.IsDBNull(7)) { _Userfordocname = Convert.ToInt32(rd["USEFORDOCNAME"].ToString()); } else { _Userfordocname = 0; }
                    if (!rd.IsDBNull(8)) { _Userfordocnumber = Convert.ToInt32(rd["USEFORDOCNUMBER"].ToString()); } else { _Userfordocnumber = 0; }
                    if (!rd.IsDBNull(9)) { _DccRange = rd["DCC_RANGE"].ToString(); } else { _DccRange = ""; }
                }
            }
            cmd.Connection.Close();
            // Reached whenever the connection opened, whether or not a row was found.
            Ready = true;
        }
        #endregion


    }
}
