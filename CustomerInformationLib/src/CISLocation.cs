/*
 * CISLocation is a serializable holder for a location's ID, name and building collection, set and
 * read through plain properties. CISLocationCollection derives from CollectionBase and adds only
 * an empty constructor.
 */
using System;
using System.Collections;


namespace CustomerInformationLib {
    [Serializable()]
    public class CISLocation {
        private int m_ID;
        private string m_Name;
        private CISBuildingCollection m_Buildings;
        /// <summary>
        /// Leaves Buildings null until a caller assigns it.
        /// </summary>
        public CISLocation() { 
        }
        public int ID  {
            get {return m_ID;}
            set { m_ID = value; }
        }

        public string Name {
            get {return m_Name;}
            set { m_Name = value; }
        }

        public CISBuildingCollection Buildings {
            get {return m_Buildings;}
            set { m_Buildings = value; }
        }
    }
    [Serializable()]
    public class CISLocationCollection : System.Collections.CollectionBase {
        public CISLocationCollection() {
        }
    }
}
