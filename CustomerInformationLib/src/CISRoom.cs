/*
 * Holds one room as a serializable data object: an integer ID, a name, a level number kept as a
 * string, the integer ID of a building, and a stock collection. Each property reads or writes its
 * backing field directly, with no checks.
 */
using System;

namespace CustomerInformationLib
{
    [Serializable()]
    public class CISRoom
    {
        private int m_ID;
        private string m_Name;
        private string m_LevelNo;
        private int m_BuildingID;
        private CISStockCollection m_Stocks;
     
        
     

        /// <summary>
        /// Sets nothing, so Stocks stays null until a collection is assigned, and ID and BuildingID
        /// start at zero.
        /// </summary>
        public CISRoom( )
        {
        }

        public int ID
        {
            get
            {
                return  m_ID ;
            }
            set
            {
                m_ID  = value;
            }	 		
        }
        public string Name
        {
            get
            {
                return  m_Name ;
            }
            set
            {
                m_Name  = value;
            }	 		
        }
        public string LevelNo
        {
            get
            {
                return  m_LevelNo ;
            }
            set
            {
                m_LevelNo  = value;
            }	 		
        }
        public int BuildingID
        {
            get
            {
                return  m_BuildingID ;
            }
            set
            {
                m_BuildingID  = value;
            }	 		
        }
        public CISStockCollection Stocks
        {
            get
            {
                return  m_Stocks ;
            }
            set
            {
                m_Stocks  = value;
            }	 		
        }
    }
}
