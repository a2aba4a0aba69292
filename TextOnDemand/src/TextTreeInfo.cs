/*
 * Loads and saves one node of the CIS_TEXT_HIERARCHY tree over OleDb. The ID constructor fills the
 * node properties from a single row. AutoUpdate writes them back through TextOnDemand.ExecuteSQL,
 * and GetMaxPos returns the largest NODE_POS among a parent's children.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;

namespace TextOnDemand
{
	/// <summary>
	/// Zusammenfassung für TextTreeInfo.
	/// </summary>
	public class TextTreeInfo
	{
		private int _NodeTag;
		public int NodeTag 
		{
			set{_NodeTag = value;}
			get{return _NodeTag;}
		}

		private int _ParentID;
		public int ParentID 
		{
			set{_ParentID = value;}
			get{return _ParentID;}
		}

		private string _NodeKey;
		public string NodeKey 
		{
			set{_NodeKey = value;}
			get{return _NodeKey;}
		}

		private string _NodeText;
		public string NodeText 
		{
			set{_NodeText = value;}
			get{return _NodeText;}
		}

		private bool _HasChild;
		public bool HasChild 
		{
			set{_HasChild = value;}
			get{return _HasChild;}
		}

		private int _NodePos;
		public int NodePos 
		{
			set{_NodePos = value;}
			get{return _NodePos;}
		}


		private int _RootID;
		public int RootID 
		{
			set{_RootID = value;}
			get{return _RootID;}
		}

		protected string m_ConnString = "";	
	
		// Methoden
		public TextTreeInfo(string conString)
		{
			m_ConnString = conString;
		}

		/// <summary>
		/// If no row matches ID, every property keeps its default (0, null, false).
		/// </summary>
		public TextTreeInfo(int ID)
		{
			PlanetTools.Connector connector = new PlanetTools.Connector();
			m_ConnString = connector.ConnString("CIS");

			OleDbConnection objCon = new OleDbConnection(m_ConnString);
			OleDbCommand objCommand = new OleDbCommand("SELECT * FROM CIS_TEXT_HIERARCHY WHERE ID = " + ID + "", objCon);
			objCommand.Connection.Open();

			try
			{
				OleDbDataReader objReader = objCommand.ExecuteReader();
				while(objReader.Read())
				{
					try
					{
						_NodeTag = Convert.ToInt32(objReader["ID"].ToString());
					}
					catch
					{
						_NodeTag = -1;
					}
					try
					{
						_ParentID = Convert.ToInt32(objReader["PARENT_ID"].ToString());;
					}
					catch
					{
						_ParentID = -1;
					}
					try
					{
						// NodeKey is the same ID as NodeTag, only kept as a string.
						_NodeKey = objReader["ID"].ToString();
					}
					catch
					{
						_NodeKey = "";
					}
					// This check is not in its own try, so a missing HAS_CHILD column jumps to the
					// outer catch and leaves NodeText, NodePos and RootID unread. Only a value
					// whose text is exactly "True" counts as true.
					if( objReader["HAS_CHILD"].ToString() == "True")
					{
						_HasChild = true;
					}
					else
					{
						_HasChild = false;
					}

					try
					{
						_NodeText = objReader["TEXT_DE"].ToString();
					}
					catch
					{
						_NodeText = "";
					}
					try
					{
						_NodePos = Convert.ToInt32(objReader["NODE_POS"].ToString());
					}
					catch
					{
						// A position that cannot be converted falls back to 0, unlike the -1 used
						// for the ID fields.
						_NodePos = 0;
					}
					try
					{
						_RootID = Convert.ToInt32(objReader["ROOT_ID"].ToString());
					}
					catch
					{
						_RootID = -1;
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
		/// AutoUpdate
		/// </summary>
		/// <param name="bUpdate">true wenn Update</param>
		public void AutoUpdate(bool bUpdate)
		{
			if(bUpdate)
			{
				int iHasChild = 0;
				if(_HasChild)
				{iHasChild = 1;}
				string sUpd;

				// HasChild is stored as 1 or 0 and TEXT_DE goes through the single placeholder.
				// RootID is read by the constructor but never written back.
				sUpd = "UPDATE CIS_TEXT_HIERARCHY SET PARENT_ID = " + _ParentID + ", HAS_CHILD = " + iHasChild + ", TEXT_DE = ?, NODE_POS = " + _NodePos + " WHERE ID = " + _NodeTag + "";
				// A TextOnDemand built on the same connection string runs the update, and its
				// success code is ignored.
				TextOnDemand objText = new TextOnDemand(m_ConnString);
				objText.ExecuteSQL(sUpd, new object[] { _NodeText ?? "" });
			}
		}

		/// <summary>
		/// GetMaxPos
		/// </summary>
		/// <param name="parentID">int</param>
		/// <returns>Int32</returns>
		public Int32 GetMaxPos(int parentID)
		{
		
			int returnValue = 0;

			OleDbConnection objCon = new OleDbConnection(m_ConnString);
			// A parent with no children gives NULL, which fails conversion and leaves 0. A parent
			// whose highest position is 0 also returns 0.
			OleDbCommand objCommand = new OleDbCommand("SELECT Max(NODE_POS) as MaxID FROM CIS_TEXT_HIERARCHY WHERE PARENT_ID = " + parentID + "", objCon);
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

	}
}
