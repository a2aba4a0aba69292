/*
 * Serializable data holders for one level of a building and for a level collection; LevelNo keeps
 * the level number as text, BuildingID links the level to its building, and no member touches the
 * database.
 */
using System;
using System.Collections;

namespace CustomerInformationLib
{
    [Serializable()]
    public class CISLevel
    {
        private int m_ID;
        private string m_Name;
        private string m_LevelNo;
        private int m_BuildingID;
        private int m_HierarchyID;
        /// <summary>
        /// Null until the Rooms setter assigns a collection; the constructor leaves it unset.
        /// </summary>
        private CISRoomCollection m_Rooms;

        public CISLevel()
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

        public string LevelNo
        {
            get { return m_LevelNo; }
            set { m_LevelNo = value; }
        }

        public int BuildingID
        {
            get { return m_BuildingID; }
            set { m_BuildingID = value; }
        }

        public int HierarchyID
        {
            get { return m_HierarchyID; }
            set { m_HierarchyID = value; }
        }

        public CISRoomCollection Rooms
        {
            get { return m_Rooms; }
            set { m_Rooms = value; }
        }


    }

    /// <summary>
    /// Declares only an empty constructor, adding nothing to CollectionBase.
    /// </summary>
    [Serializable()]
    public class CISLevelCollection : CollectionBase
    {
        public CISLevelCollection()
        { //konstruktor
        }
    }
}
