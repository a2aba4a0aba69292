/*
 * Serializable data holders for a building (ID, name, number, owning location ID and its levels)
 * and for a building collection, with plain get/set properties and no database access.
 */
using System;
using System.Collections;

namespace CustomerInformationLib
{
    [Serializable()]
    public class CISBuilding
    {
        private int m_ID;
        private string m_Name;
        private string m_BuildingNo;
        private int m_LocationID;
        /// <summary>
        /// Null until the Levels setter assigns a collection; neither constructor creates one.
        /// </summary>
        private CISLevelCollection m_Levels;

        public CISBuilding()
        {
        }

        public CISBuilding(int buildingID)
        { 
        }

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string BuildingNo
        {
            get { return m_BuildingNo; }
            set { m_BuildingNo = value; }
        }

        public int LocationID
        {
            get { return m_LocationID; }
            set { m_LocationID = value; }
        }

        public CISLevelCollection Levels 
        {
            get { return m_Levels; }
            set { m_Levels = value; }
        }
    }

    /// <summary>
    /// Declares only an empty constructor, so it offers just what CollectionBase itself provides.
    /// </summary>
    [Serializable()]
    public class CISBuildingCollection : CollectionBase
    { 
        public CISBuildingCollection()
        { //konstruktor
        }
    }
}
