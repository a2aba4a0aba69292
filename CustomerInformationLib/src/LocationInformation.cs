/*
 * Resolves a room ID to its full place, reading room, level, building and location numbers,
 * descriptions and IDs in one query that follows CIS_ROOM to CIS_LEVEL, CIS_BUILDING and
 * CIS_LOCATION. The constructors given a room ID run FillLocationData at once, which sets Ready
 * when the read completes; the parameterless one only sets defaults. Setters change memory only,
 * as nothing here writes back. Empty strings and -1 IDs stand for parts not found.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using PlanetTools;

namespace CustomerInformationLib
{
    [Serializable()]
    public class LocationInformation
    {
        #region private fields
        [NonSerialized()]
        Connector CTlz = new Connector();
        private string _LocationName; 

		string conName;
		private string _BuildingDescription;
		private string _BuildingNo;
		private string _LevelDescription;
		private string _LevelNo;
		private string _RoomDescription;
		private string _RoomNo;

		/// <summary>
		/// No constructor sets it, so it starts false; only FillLocationData sets it, after a
		/// successful open.
		/// </summary>
		private bool _Ready;
		#endregion

		#region private integer fields
		private int _RoomID;
		private int _LevelID;
		private int _BuildingID;
		private int _LocationID;
		#endregion


		/// <summary>
		/// Fields start empty or -1 and no query runs.
		/// </summary>
		public LocationInformation()
		{
			_BuildingDescription = "";
			_BuildingID = -1;
			_BuildingNo = "";
			_LevelDescription = "";
			_LevelID = -1;
			_LevelNo = "";
			_LocationID = -1;
			_LocationName = "";
			_RoomDescription = "";
			_RoomID = -1;
			_RoomNo = "";
			conName = "CIS";
		}

		public LocationInformation(int RoomID)
		{
			_RoomID = RoomID;
			_BuildingDescription = "";
			_BuildingID = -1;
			_BuildingNo = "";
			_LevelDescription = "";
			_LevelID = -1;
			_LevelNo = "";
			_LocationID = -1;
			_LocationName = "";
			_RoomDescription = "";
			_RoomNo = "";
			conName = "CIS";
			FillLocationData();
		}

		public LocationInformation(int RoomID, string _conName)
		{
			_RoomID = RoomID;
			_BuildingDescription = "";
			_BuildingID = -1;
			_BuildingNo = "";
			_LevelDescription = "";
			_LevelID = -1;
			_LevelNo = "";
			_LocationID = -1;
			_LocationName = "";
			_RoomDescription = "";
			_RoomNo = "";
			// Taken as given, with no fallback to "CIS" for an empty name.
			conName = _conName;
			FillLocationData();
		}

		#region public properties
		[Description("")]
		[Category("")]
		public string LocationName
		{
			get { return _LocationName; }
		}

		[Description("")]
		[Category("")]
		public string RoomName
		{
			// Joins the three numbers with nothing between them; e.g. building "B1", level "2" and
			// room "05" give "B1205".
			get { return _BuildingNo + "" + _LevelNo + "" + _RoomNo; }
		}
		#endregion

		public string m_conName
		{
			get { return conName; }
		}

		#region public strings properties

		[Category("")]
		[Description("")]
		public string BuildingDescription
		{
			get { return _BuildingDescription; }
			set { _BuildingDescription = value; }
		}

		[Description("")]
		[Category("")]
		public string BuildingNo
		{
			get { return _BuildingNo; }
			set { _BuildingNo = value; }
		}

		[Category("")]
		[Description("")]
		public string LevelDescription
		{
			get { return _LevelDescription; }
			set { _LevelDescription = value; }
		}

		[Category("")]
		[Description("")]
		public string LevelNo
		{
			get { return _LevelNo; }
			set { _LevelNo = value; }
		}

		[Description("")]
		[Category("")]
		public string RoomDescription
		{
			get { return _RoomDescription; }
			set { _RoomDescription = value; }
		}

		[Description("")]
		[Category("")]
		public string RoomNo
		{
			get { return _RoomNo; }
			set { _RoomNo = value; }
		}
		#endregion

		#region public bool properties
		[Category("")]
		[Browsable(false)]
		[Description("")]
		public bool Ready
		{
			get { return _Ready; }
			set { _Ready = value; }
		} 
		#endregion

		#region public int properties
		[Description("")]
		[Category("")]
		public int RoomID
		{
			get { return _RoomID; }
			set { _RoomID = value; }
		}

		[Category("")]
		[Description("")]
		public int LevelID
		{
			get { return _LevelID; }
			set { _LevelID = value; }
		}

		[Category("")]
		[Description("")]
		public int BuildingID
		{
			get { return _BuildingID; }
			set { _BuildingID = value; }
		}

		[Description("")]
		[Category("")]
		public int LocationID
		{
			get { return _LocationID; }
			set { _LocationID = value; }
		} 
		#endregion

		#region public methods

		/// <summary>
		/// The room ID is appended to the query text. LEFT JOINs keep the room row even when its
		/// level, building or location is missing, and those NULL columns then map to "" or -1. If
		/// opening fails it returns before Ready is set; if no room matches, the fields keep their
		/// values but Ready still becomes true.
		/// </summary>
		public void FillLocationData()
		{
			string sql = "SELECT     CIS_ROOM.ROOM_NO, CIS_ROOM.DESCRIPTION AS ROOMDESC, CIS_LEVEL.LEVEL_NO, CIS_LEVEL.DESCRIPTION AS LEVELDESC, "+
							"CIS_BUILDING.BUILDING_NO, CIS_BUILDING.NAME AS BUILDINGDESC, CIS_LOCATION.TEXT_DE AS LOCATIONNAME, "+
							"CIS_LEVEL.ID AS LEVELID, CIS_BUILDING.ID AS BUILDINGID, CIS_LOCATION.ID AS LOCATIONID "+
							"FROM         CIS_ROOM LEFT JOIN CIS_LEVEL ON CIS_ROOM.LEVEL_ID = CIS_LEVEL.ID "+
							"LEFT JOIN CIS_BUILDING ON CIS_LEVEL.BUILDING_ID = CIS_BUILDING.ID "+
							"LEFT JOIN CIS_LOCATION ON CIS_BUILDING.LOCATION_ID = CIS_LOCATION.ID " +
							"WHERE CIS_ROOM.ID = " + RoomID + ";";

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
					// The ordinals 0 to 9 follow the SELECT list order; reordering that list means
					// changing these indexes too.
					if (dr.IsDBNull(0)) _RoomNo = ""; else _RoomNo = dr["ROOM_NO"].ToString();
					if (dr.IsDBNull(1)) _RoomDescription = ""; else _RoomDescription = dr["ROOMDESC"].ToString();
					if (dr.IsDBNull(2)) _LevelNo = ""; else _LevelNo = dr["LEVEL_NO"].ToString();
					// Goes through the LevelDescription setter, which only assigns the field, so
					// the effect matches the other lines.
					if (dr.IsDBNull(3)) LevelDescription = ""; else LevelDescription = dr["LEVELDESC"].ToString();
					if (dr.IsDBNull(4)) _BuildingNo = ""; else _BuildingNo = dr["BUILDING_NO"].ToString();
					if (dr.IsDBNull(5)) _BuildingDescription = ""; else _BuildingDescription =	dr["BUILDINGDESC"].ToString();
					if (dr.IsDBNull(6)) _LocationName = "";	else _LocationName = dr["LOCATIONNAME"].ToString();
					if (dr.IsDBNull(7)) _LevelID = -1; else _LevelID = Convert.ToInt32(dr["LEVELID"]);
					if (dr.IsDBNull(8)) _BuildingID = -1; else _BuildingID = Convert.ToInt32(dr["BUILDINGID"]);
					if (dr.IsDBNull(9)) _LocationID = -1; else _LocationID = Convert.ToInt32(dr["LOCATIONID"]);
				}
			}
			//CONNECTION SCHLIESSEN
			cmd.Connection.Close();
			// True means the query ran, not that the room was found.
			this.Ready = true;
		}	
		#endregion
	}
}
