/*
 * Reads and writes rows of the CIS_TEXTE table and its link table CIS_APPLICATIONS_TEXT over
 * OleDb. One constructor loads a single text into the four properties, and TextAutoUpdate writes
 * them back by ID. The other constructor only stores a connection string for the list queries,
 * which return DataSets sorted by KBZ. Each method opens its own connection. Most database errors
 * are swallowed and replaced by defaults: an empty DataSet, 0, -1 or false.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace TextOnDemand
{
	/// <summary>
	/// Klasse TextOnDemand.TextOnDemand
	/// </summary>
	public class TextOnDemand
	{
		// Members 
		protected DataSet m_DS;

		private int _TextID;
		public int TextID 
		{
			set{_TextID = value;}
			get{return _TextID;}
		}

		private int _NodeID;
		public int NodeID 
		{
			set{_NodeID = value;}
			get{return _NodeID;}
		}

		private string _KBZ;
		public string KBZ 
		{
			set{_KBZ = value;}
			get{return _KBZ;}
		}

		private string _Bezeichnung;
		public string Bezeichnung 
		{
			set{_Bezeichnung = value;}
			get{return _Bezeichnung;}
		}

		protected string m_ConnString = "";

		// Methoden
		public TextOnDemand(string conString)
		{
			m_ConnString = conString;
		}

		/// <summary>
		/// Loads one CIS_TEXTE row by ID. If no row matches, the properties keep their defaults (0
		/// and null) rather than the -1 and "" fallbacks below.
		/// </summary>
		public TextOnDemand(int ID)
		{
			PlanetTools.Connector connector = new PlanetTools.Connector();
			m_ConnString = connector.ConnString("CIS");
			string sQuery = "SELECT ID, KBZ, BEZEICHNUNG, NODE_ID FROM CIS_TEXTE WHERE ID = " + ID + "";

			OleDbConnection objCon = new OleDbConnection(m_ConnString);
			OleDbCommand objCommand = new OleDbCommand(sQuery, objCon);
			// Opened before the try, so a failure to connect leaves the constructor as an
			// exception instead of being swallowed.
			objCommand.Connection.Open();

			try
			{
				OleDbDataReader objReader = objCommand.ExecuteReader();
				// ID is the key, so at most one row is expected. If several came back, the last
				// one read would win.
				while(objReader.Read())
				{
					try
					{
						// Each column is read in its own try, so one unconvertible value (e.g.
						// NULL NODE_ID, whose ToString is "") falls back to -1 without losing the
						// other columns.
						_TextID = Convert.ToInt32(objReader["ID"].ToString());
					}
					catch
					{
						_TextID = -1;
					}
					try
					{
						_NodeID = Convert.ToInt32(objReader["NODE_ID"].ToString());
					}
					catch
					{
						_NodeID = -1;
					}
					try
					{
						_KBZ = objReader["KBZ"].ToString();
					}
					catch
					{
						_KBZ = "";
					}
					try
					{
						_Bezeichnung = objReader["BEZEICHNUNG"].ToString();
					}
					catch
					{
						_Bezeichnung = "";
					}					
				}
			}
			catch(Exception)
			{
				// nothing to do
			}
			objCommand.Connection.Close();
		}

		/// <summary>
		/// FillTextGrid
		/// </summary>
		/// <param name="nodeID">nodeID,</param>
		/// <returns>Object DataSet</returns>
		public DataSet FillTextGrid(int nodeID)
		{
			m_DS = new DataSet();
			string sQuery = "SELECT * FROM CIS_TEXTE";
			// A nodeID of 0 or below drops the filter and returns every text. nodeID 5 gives
			// "SELECT * FROM CIS_TEXTE WHERE NODE_ID = 5 ORDER BY KBZ".
			if (nodeID > 0) 
				sQuery = sQuery + " WHERE NODE_ID = " + nodeID + "";		
			sQuery = sQuery + " ORDER BY KBZ";        

			OleDbConnection myOleConnection1 = new OleDbConnection( m_ConnString );
			OleDbCommand myOleDbCommand1 = new OleDbCommand( sQuery, myOleConnection1 );
			OleDbDataAdapter myOleDataAdapter1 = new OleDbDataAdapter( myOleDbCommand1 );

			try
			{
				// Fill opens and closes the connection itself. On error the DataSet stays empty
				// and is still returned.
				myOleDataAdapter1.Fill(m_DS);
			}
			catch(Exception)
			{
				// nothing to do
			}
			return m_DS;
		}

		/// <summary>
		/// FillTextGridArray
		/// </summary>
		/// <param name="IDArray">int[] IDArray,</param>
		/// <returns>Object DataSet</returns>
		public DataSet FillTextGridArray(int[] IDArray)
		{
			m_DS = new DataSet();
			string sQuery = "SELECT * FROM CIS_TEXTE";
			// The first ID starts the WHERE and each later one adds an OR. {3, 7} gives "WHERE
			// NODE_ID = 3 OR NODE_ID = 7". An empty array adds no filter and returns all rows. A
			// null array throws here, outside any try.
			for (int i = 0; i < IDArray.Length; i++) 
			{
				if(i==0)
				{
					sQuery = sQuery + " WHERE NODE_ID = " + IDArray[i] + "";		
				}
				else
				{
					sQuery = sQuery + " OR NODE_ID = " + IDArray[i] + "";		
				}
			}

			sQuery = sQuery + " ORDER BY KBZ";        

			OleDbConnection myOleConnection1 = new OleDbConnection( m_ConnString );
			OleDbCommand myOleDbCommand1 = new OleDbCommand( sQuery, myOleConnection1 );
			OleDbDataAdapter myOleDataAdapter1 = new OleDbDataAdapter( myOleDbCommand1 );

			try
			{
				myOleDataAdapter1.Fill(m_DS);
			}
			catch(Exception)
			{
				// nothing to do
			}
			return m_DS;
		}

		/// <summary>
		/// FillTextGridSearch
		/// </summary>
		/// <param name="sValue">sValue,</param>
		/// <returns>Object DataSet</returns>
		public DataSet FillTextGridSearch(string sValue)
		{
			m_DS = new DataSet();
			// OleDb binds ? placeholders by position, not by name, so the two AddWithValue calls
			// must stay in this order.
			string sQuery = "SELECT * FROM CIS_TEXTE WHERE KBZ LIKE ? OR BEZEICHNUNG LIKE ? ORDER BY KBZ";
			OleDbConnection myOleConnection1 = new OleDbConnection( m_ConnString );
			OleDbCommand myOleDbCommand1 = new OleDbCommand( sQuery, myOleConnection1 );
			// The value is wrapped in % for a contains-match. "ab" becomes "%ab%", and an empty
			// sValue becomes "%%", which matches every non-null KBZ or BEZEICHNUNG.
			myOleDbCommand1.Parameters.AddWithValue("@kbz", "%" + sValue + "%");
			myOleDbCommand1.Parameters.AddWithValue("@bezeichnung", "%" + sValue + "%");
			OleDbDataAdapter myOleDataAdapter1 = new OleDbDataAdapter( myOleDbCommand1 );

			try
			{
				myOleDataAdapter1.Fill(m_DS);
			}
			catch(Exception)
			{
				// nothing to do
			}
			return m_DS;
		}

		/// <summary>
		/// FillTextGridFromApp
		/// </summary>
		/// <param name="appID">appID,</param>
		/// <returns>Object DataSet</returns>
		public DataSet FillTextGridFromApp(int appID)
		{
			m_DS = new DataSet();
			string sQuery = "SELECT * FROM CIS_TEXTE INNER JOIN CIS_APPLICATIONS_TEXT ON CIS_TEXTE.ID = CIS_APPLICATIONS_TEXT.TEXT_ID ";
			// appID of 0 or below lists every text that is linked to any application. The trailing
			// spaces keep the appended clauses separated.
			if (appID > 0) 
				sQuery = sQuery + "WHERE CIS_APPLICATIONS_TEXT.ADM_APPLICATION_ID = " + appID + " ";		
			sQuery = sQuery + "ORDER BY CIS_TEXTE.KBZ";     

			OleDbConnection myOleConnection1 = new OleDbConnection( m_ConnString );
			OleDbCommand myOleDbCommand1 = new OleDbCommand( sQuery, myOleConnection1 );
			OleDbDataAdapter myOleDataAdapter1 = new OleDbDataAdapter( myOleDbCommand1 );

			try
			{
				myOleDataAdapter1.Fill(m_DS);
			}
			catch(Exception)
			{
				// nothing to do
			}
			return m_DS;
		}

		/// <summary>
		/// CheckAppTextExist
		/// prüft ob text schon einem Programm zugeordnet ist
		/// </summary>
		/// <param name="textID">int,</param>
		/// <param name="appID">int</param>
		/// <returns>bool</returns>
		public bool CheckAppTextExist(int textID, int appID)
		{
			bool bRow = false;

			
			OleDbConnection objCon = new OleDbConnection(m_ConnString);
			OleDbCommand objCommand = new OleDbCommand("SELECT ID FROM CIS_APPLICATIONS_TEXT WHERE ADM_APPLICATION_ID = " + appID + " AND TEXT_ID = " + textID + "", objCon);
			objCommand.Connection.Open();

			try
			{
				OleDbDataReader objReader = objCommand.ExecuteReader();
				// Only the presence of a row matters. A query error also yields false, so false
				// does not prove that no link exists.
				if(objReader.HasRows){
					bRow = true;				
				}
				else
				{
					bRow = false;
				}
			}
			catch(Exception)
			{
				bRow = false;
			}
			objCommand.Connection.Close();
			return bRow;
		}

		/// <summary>
		/// Autom. Berechnung der MaxID von table und field
		/// aufrufender Parameter table, field
		/// </summary>
		/// <param name="tableName">string,</param>
		/// <param name="fieldName">string</param>
		/// <returns>Int32</returns>
		public Int32 GetMaxID(string tableName, string fieldName)
		{
		
			int returnValue = 0;
			
			OleDbConnection objCon = new OleDbConnection(m_ConnString);
			// Max over an empty table returns NULL. Its ToString is "", Convert.ToInt32 then
			// throws, and the catch leaves 0, so an empty table and a maximum of 0 both return 0.
			OleDbCommand objCommand = new OleDbCommand("SELECT Max(" + fieldName + ") as MaxID FROM " + tableName + "", objCon);
			objCommand.Connection.Open();

			try
			{
				OleDbDataReader objReader = objCommand.ExecuteReader();
				while(objReader.Read())
				{
					returnValue = Convert.ToInt32(objReader["MaxID"].ToString());
				}
			}
			catch(Exception)
			{
				// nothing to do
			}
			objCommand.Connection.Close();
			return returnValue;
		}

		/// <summary>
		/// ExecuteSQL
		/// </summary>
		/// <param name="sQuery">string</param>
		public int ExecuteSQL(string sQuery)
		{
			// Returns 0 on success and -1 on any execution error. The affected-row count from
			// ExecuteNonQuery is discarded.
			int rValue = -1;
			OleDbConnection objCon = new OleDbConnection(m_ConnString);
			OleDbCommand objCommand = new OleDbCommand(sQuery, objCon);
			objCommand.Connection.Open();

			try
			{
				objCommand.ExecuteNonQuery();
				rValue = 0;
			}
			catch(Exception)
			{
				rValue = -1;
			}
			objCommand.Connection.Close();
			return rValue;
		}

		/// <summary>
		/// ExecuteSQL mit Parametern
		/// </summary>
		/// <param name="sQuery">string</param>
		/// <param name="parameters">Werte für die ? Platzhalter</param>
		internal int ExecuteSQL(string sQuery, object[] parameters)
		{
			int rValue = -1;
			OleDbConnection objCon = new OleDbConnection(m_ConnString);
			OleDbCommand objCommand = new OleDbCommand(sQuery, objCon);
			// Parameters are added in array order to match the ? placeholders left to right. The
			// "@p" names are not used for binding by OleDb.
			for (int i = 0; i < parameters.Length; i++)
			{
				objCommand.Parameters.AddWithValue("@p" + i, parameters[i]);
			}
			objCommand.Connection.Open();

			try
			{
				objCommand.ExecuteNonQuery();
				rValue = 0;
			}
			catch(Exception)
			{
				rValue = -1;
			}
			objCommand.Connection.Close();
			return rValue;
		}

		/// <summary>
		/// TextAutoUpdate
		/// </summary>
		/// <param name="bUpdate">true dann Update.</param>
		public void TextAutoUpdate(bool bUpdate)
		{
			if(bUpdate)
			{
				string sUpd;
				// KBZ and BEZEICHNUNG go through placeholders while the integer IDs are
				// concatenated. Nulls are sent as "". The success code from ExecuteSQL is ignored,
				// so a failed update goes unnoticed.
				sUpd = "UPDATE CIS_TEXTE SET KBZ = ?, BEZEICHNUNG = ?, NODE_ID = " + _NodeID + " WHERE ID = " + _TextID + "";
				ExecuteSQL(sUpd, new object[] { _KBZ ?? "", _Bezeichnung ?? "" });
			}
		}
	}
}
