using System;
using System.Configuration;
using System.Data.SqlClient;

namespace PlanetTools
{
	/// <summary>
	/// The connection strings of the application, read from its configuration file
	/// (section connectionStrings; an empty name means "CIS"), and new IDs for the tables.
	/// </summary>
	public class Connector
	{
		public Connector()
		{
		}

		/// <summary>The SqlClient connection string of the named database.</summary>
		public string ConnStringSQL(string name)
		{
			ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[string.IsNullOrEmpty(name) ? "CIS" : name];
			return setting == null ? null : setting.ConnectionString;
		}

		/// <summary>The same database as an OLE DB connection string.</summary>
		public string ConnString(string name)
		{
			return "Provider=SQLOLEDB;" + ConnStringSQL(name);
		}

		/// <summary>The next free ID of a table: MAX(ID)+1, or 0 while the table is empty.</summary>
		public int GetNewIDFromTable(string table, string con)
		{
			using (SqlConnection connection = new SqlConnection(ConnStringSQL(con)))
			{
				SqlCommand command = new SqlCommand("SELECT MAX(ID) FROM " + table, connection);
				connection.Open();
				object max = command.ExecuteScalar();
				return max == null || max == DBNull.Value ? 0 : Convert.ToInt32(max) + 1;
			}
		}
	}
}
