using System.Configuration;
using System.Data.SqlClient;
using PlanetTools;

namespace PCDViewer.Tests.CustomerInformation
{
    /// <summary>Plain SQL on the "CIS" database: seeds rows and reads back what the library wrote.</summary>
    static class Cis
    {
        public static void Exec(params string[] statements)
        {
            using (SqlConnection con = Open())
                foreach (string sql in statements)
                    new SqlCommand(sql, con).ExecuteNonQuery();
        }

        public static object Value(string sql)
        {
            using (SqlConnection con = Open())
                return new SqlCommand(sql, con).ExecuteScalar();
        }

        /// <summary>Points a connection name at another connection string; returns the one it had.</summary>
        public static string Set(string name, string connectionString)
        {
            ConnectionStringSettingsCollection settings = ConfigurationManager.ConnectionStrings;
            string before = settings[name]?.ConnectionString;
            settings.Remove(name);
            settings.Add(new ConnectionStringSettings(name, connectionString));
            return before;
        }

        public static SqlConnection Open()
        {
            SqlConnection con = new SqlConnection(new Connector().ConnStringSQL("CIS"));
            con.Open();
            return con;
        }
    }
}
