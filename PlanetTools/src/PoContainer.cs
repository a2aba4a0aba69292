using System;
using System.Data.SqlClient;
using PlanetTools;

namespace OFile
{
	/// <summary>
	/// The files attached to an office entry: one ADM_PO_CONTAINER row per file, linking the
	/// file's path to the row ID of the entry's table.
	/// </summary>
	public class PoContainer
	{
		public static void Create_ContainerLinkage(string[] files, int id, string table, int editorId)
		{
			Connector connector = new Connector();
			using (SqlConnection connection = new SqlConnection(connector.ConnStringSQL("CIS")))
			{
				connection.Open();
				foreach (string file in files)
				{
					SqlCommand command = new SqlCommand("INSERT INTO ADM_PO_CONTAINER (ID, FILE_PATH, LINK_ID, LINK_TABLE, ENTRY_BY, ENTRY_DATE) " +
						"VALUES (@Id, @FilePath, @LinkId, @LinkTable, @EntryBy, @EntryDate)", connection);
					command.Parameters.AddWithValue("@Id", connector.GetNewIDFromTable("ADM_PO_CONTAINER", "CIS"));
					command.Parameters.AddWithValue("@FilePath", file);
					command.Parameters.AddWithValue("@LinkId", id);
					command.Parameters.AddWithValue("@LinkTable", table);
					command.Parameters.AddWithValue("@EntryBy", editorId);
					command.Parameters.AddWithValue("@EntryDate", DateTime.Now);
					command.ExecuteNonQuery();
				}
			}
		}
	}
}
