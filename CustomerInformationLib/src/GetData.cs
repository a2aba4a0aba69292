/*
 * GetData offers static lookups between country IDs and German country names in CIS_COUNTRY. Each
 * method opens its own SqlConnection through the shared PlanetTools.Connector, reads every
 * matching row and closes the connection. If the connection fails to open, an ID lookup returns 0
 * and a name lookup returns "". The overloads without a connection name use "CIS".
 */
using System;
using System.Data;
using System.Windows.Forms;
using SqlServer = System.Data.SqlClient;

namespace CustomerInformationLib {
    /// <summary>
    /// Get the Data of a DataSource in an nice syntax
    /// </summary>
    [Serializable()]
    public class GetData {
        /// <summary>
        /// A single static instance serves every method and every thread that calls this class.
        /// </summary>
        [NonSerialized] protected static PlanetTools.Connector CTlz = new PlanetTools.Connector();
        public static Int32 GetCountryID(string Country_DE) {
            Int32 CountryID = 0;
            SqlServer.SqlConnection myConnection = new SqlServer.SqlConnection(CTlz.ConnStringSQL("CIS"));
            SqlServer.SqlCommand myCmd = new SqlServer.SqlCommand(
                "SELECT ID FROM CIS_COUNTRY WHERE COUNTRY_DE = @country", myConnection);
            myCmd.Parameters.AddWithValue("@country", Country_DE ?? "");

            try {
                myConnection.Open();
            } catch (Exception) {
                return 0;
            }

            SqlServer.SqlDataReader dr = myCmd.ExecuteReader();
            if (dr.HasRows) {
                while (dr.Read()) {
                    // GetInt32 needs an int column; a different SQL type makes it throw, and that
                    // exception reaches the caller.
                    CountryID = dr.GetInt32(0);
                }
            }
            myConnection.Close();
            return CountryID;
        }

        /// <summary>
        /// This works like the overload above, but the caller chooses the connection name that
        /// Connector resolves.
        /// </summary>
        public static Int32 GetCountryID(string Country_DE, string _conName) {
            Int32 CountryID = 0;
            SqlServer.SqlConnection myConnection = new SqlServer.SqlConnection(CTlz.ConnStringSQL(_conName));
            SqlServer.SqlCommand myCmd = new SqlServer.SqlCommand(
                "SELECT ID FROM CIS_COUNTRY WHERE COUNTRY_DE = @country", myConnection);
            myCmd.Parameters.AddWithValue("@country", Country_DE ?? "");

            try {
                myConnection.Open();
            } catch (Exception) {
                return 0;
            }

            SqlServer.SqlDataReader dr = myCmd.ExecuteReader();
            if (dr.HasRows) {
                while (dr.Read()) {
                    CountryID = dr.GetInt32(0);
                }
            }
            myConnection.Close();
            return CountryID;
        }

        /// <summary>
        /// The int ID is concatenated as digits into the query. The method returns "" both when no
        /// row matches and when the connection can't be opened, so the caller can't tell the two
        /// cases apart.
        /// </summary>
        public static string GetCountryName(Int32 myCountryID) {
            string CountryName = "";
            SqlServer.SqlConnection myConnection = new SqlServer.SqlConnection(
                CTlz.ConnStringSQL("CIS"));
            SqlServer.SqlCommand myCmd = new SqlServer.SqlCommand(
                "SELECT COUNTRY_DE FROM CIS_COUNTRY WHERE ID = " +
                myCountryID + "", myConnection);

            try {
                myConnection.Open();
            } catch (Exception) {
                return "";
            }

            SqlServer.SqlDataReader dr = myCmd.ExecuteReader();
            if (dr.HasRows) {
                while (dr.Read()) { CountryName = dr["COUNTRY_DE"].ToString(); }
            }
            myConnection.Close();
            return CountryName;
        }
        /// <summary>
        /// This works like the overload above with a connection name supplied by the caller; no
        /// fallback to "CIS" is applied here.
        /// </summary>
        public static string GetCountryName(Int32 myCountryID, string _conName) {
            string CountryName = "";
            SqlServer.SqlConnection myConnection = new SqlServer.SqlConnection(CTlz.ConnStringSQL(_conName));
            SqlServer.SqlCommand myCmd = new SqlServer.SqlCommand(
                "SELECT COUNTRY_DE FROM CIS_COUNTRY WHERE ID = " +
                myCountryID + "", myConnection);

            try {
                myConnection.Open();
            } catch (Exception) {
                return "";
            }

            SqlServer.SqlDataReader dr = myCmd.ExecuteReader();
            if (dr.HasRows) {
                while (dr.Read()) { CountryName = dr["COUNTRY_DE"].ToString(); }
            }
            myConnection.Close();
            return CountryName;
        }
    }
}
