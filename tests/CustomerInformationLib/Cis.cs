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

        public static SqlConnection Open()
        {
            SqlConnection con = new SqlConnection(new Connector().ConnStringSQL("CIS"));
            con.Open();
            return con;
        }
    }
}
