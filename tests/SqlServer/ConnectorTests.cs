/*
 * Exercises the SQL Server access the application relies on, against the CIS database that the
 * CisDatabase fixture creates and points the CIS connection string at. Open builds its connection
 * from Connector.ConnStringSQL, so each test also proves that this string reaches that database.
 * The tests cover reading back each column type, converting quoted text to numbers, dates and
 * flags, several result sets in one reader or data adapter, errors that leave the connection
 * usable, and GetNewIDFromTable. The fixture builds one database per class, so rows inserted by
 * one test remain for the others.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PCDViewer.Tests.Support;
using PlanetTools;
using Xunit;

namespace PCDViewer.Tests.SqlServer
{
    /// <summary>
    /// The collection keeps this class from running alongside other classes that use the CIS
    /// database.
    /// </summary>
    [Collection("CIS")]
    public class ConnectorTests : IClassFixture<CisDatabase>
    {
        static SqlConnection Open()
        {
            // The caller gets an open connection and must dispose it.
            SqlConnection con = new SqlConnection(new Connector().ConnStringSQL("CIS"));
            con.Open();
            return con;
        }

        [Fact]
        public void EachColumnTypeIsReadBackAsItsType()
        {
            DateTime entry = new DateTime(2024, 12, 24, 13, 14, 15);
            using (SqlConnection con = Open())
            {
                SqlCommand insert = new SqlCommand("INSERT INTO CIS_CUSTOMER (ID, NAME, NOTICE, FLAG_OWNER, ENTRY_DATE, LOGO_BIN) VALUES (@ID, @Name, @Notice, @Owner, @Entry, @Logo)", con);
                // @id here and @ID in the statement are matched as the same parameter, as the
                // asserted row count of 1 shows.
                insert.Parameters.AddWithValue("@id", 7);
                insert.Parameters.AddWithValue("@Name", "Müller & Söhne");
                // A notice of 5000 characters checks that long text comes back whole.
                insert.Parameters.AddWithValue("@Notice", new string('x', 5000));
                insert.Parameters.AddWithValue("@Owner", true);
                insert.Parameters.AddWithValue("@Entry", entry);
                insert.Parameters.AddWithValue("@Logo", new byte[] { 0xFF, 0xD8, 0, 1 });
                Assert.Equal(1, insert.ExecuteNonQuery());

                // dbo., names and text compare without regard to case, as on SQL Server.
                using (SqlDataReader r = new SqlCommand("SELECT ID, NAME, NOTICE, FLAG_OWNER, ENTRY_DATE, LOGO_BIN, LOCK_ID FROM dbo.cis_customer WHERE Name = 'MÜLLER & SÖHNE'", con).ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(7, r.GetInt32(0));
                    Assert.Equal("Müller & Söhne", r.GetString(1));
                    Assert.Equal(5000, r.GetString(2).Length);
                    Assert.True(r.GetBoolean(3));
                    Assert.Equal(entry, r.GetDateTime(4));
                    Assert.Equal(new byte[] { 0xFF, 0xD8, 0, 1 }, (byte[])r["LOGO_BIN"]);
                    // LOCK_ID is not inserted, yet it must read back as 0.
                    Assert.Equal(0, r.GetInt32(6));
                    // Exactly one row must match the case-insensitive name.
                    Assert.False(r.Read());
                }
            }
        }

        [Fact]
        public void TextValuesAreConvertedToTheColumnType()
        {
            // The code sends dates as culture text and numbers and flags quoted.
            using (SqlConnection con = Open())
            {
                // Row 1 gives dates as day.month.year text and as month/day/year text with a time,
                // and the flag as '1'; row 2 sets only EVENT_STATE, so row 2's other columns stay
                // null.
                SqlCommand insert = new SqlCommand("INSERT INTO CIS_CUSTOMER_MEMBER (ID, BIRTHDATE, UP_DATE, FLAG_CARD) VALUES (1, '24.12.1970', '12/23/2024 13:05', '1'); " +
                    "INSERT INTO CIS_CUSTOMER_MEMBER (ID, EVENT_STATE) VALUES (2, '3')", con);
                Assert.Equal(2, insert.ExecuteNonQuery());
                // The text '5' is converted to an integer, and both rows match ID > 0, so two rows
                // are updated.
                Assert.Equal(2, new SqlCommand("UPDATE CIS_CUSTOMER_MEMBER SET ROOM_ID = '5' WHERE ID > 0", con).ExecuteNonQuery());
                // The second query finds both rows by ROOM_ID 5, and the asserts expect row 1
                // (EVENT_STATE null) before row 2 (3).
                using (SqlDataReader r = new SqlCommand("SELECT BIRTHDATE, UP_DATE, FLAG_CARD, ROOM_ID FROM CIS_CUSTOMER_MEMBER WHERE ID = 1; SELECT EVENT_STATE FROM CIS_CUSTOMER_MEMBER WHERE ROOM_ID = 5", con).ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(new DateTime(1970, 12, 24), r.GetDateTime(0));
                    Assert.Equal(new DateTime(2024, 12, 23, 13, 5, 0), r.GetDateTime(1));
                    Assert.True(r.GetBoolean(2));
                    Assert.Equal(5, r.GetInt32(3));
                    Assert.True(r.NextResult());
                    Assert.True(r.Read() && r.IsDBNull(0));
                    Assert.True(r.Read());
                    Assert.Equal(3, r.GetInt32(0));
                }
            }
        }

        [Fact]
        public void DataAdapterFillsOneTablePerResultSet()
        {
            DataSet data = new DataSet();
            // Two SELECTs in one command give two DataTables, in the order of the statements.
            new SqlDataAdapter("SELECT ID, COUNTRY_DE FROM CIS_COUNTRY ORDER BY ID; SELECT ID, NAME, FLAG_MANDANT FROM CIS_CUSTOMER WHERE ID = 1", new Connector().ConnStringSQL("CIS")).Fill(data);

            Assert.Equal(2, data.Tables.Count);
            // The first two country IDs in ID order must be -1 and 0, compared as boxed integers.
            Assert.Equal(new object[] { -1, 0 }, new[] { data.Tables[0].Rows[0]["ID"], data.Tables[0].Rows[1]["ID"] });
            // FLAG_MANDANT must arrive in the DataTable as bool.
            Assert.Equal(typeof(bool), data.Tables[1].Columns["FLAG_MANDANT"].DataType);
            Assert.Equal("Mandant", data.Tables[1].Rows[0]["NAME"]);
        }

        [Fact]
        public void BadSqlThrowsSqlExceptionAndTheConnectionStaysUsable()
        {
            using (SqlConnection con = Open())
            {
                // An unknown column fails on execution with a SqlException.
                Assert.Throws<SqlException>(() => new SqlCommand("SELECT NOTHING FROM CIS_COUNTRY", con).ExecuteReader());
                SqlCommand twice = new SqlCommand("INSERT INTO CIS_COUNTRY (ID, COUNTRY_DE) VALUES (0, 'Doppelt')", con);
                // ID 0 already exists in CIS_COUNTRY, so the insert must be rejected.
                Assert.Throws<SqlException>(() => twice.ExecuteNonQuery());
                // Two rows are still counted, so the failed insert added nothing and the same
                // connection still answers queries.
                Assert.Equal(2, new SqlCommand("SELECT Count(ID) as Anz FROM CIS_COUNTRY", con).ExecuteScalar());
            }
        }

        [Fact]
        public void NewIdIsZeroForAnEmptyTableElseMaxPlusOne()
        {
            Connector connector = new Connector();
            // An empty table gives 0.
            Assert.Equal(0, connector.GetNewIDFromTable("CIS_PO_TODO", "CIS"));
            // After ID 41 is inserted the result is the maximum plus one, 42; the empty database
            // name below must still reach the CIS table.
            using (SqlConnection con = Open())
                new SqlCommand("INSERT INTO CIS_PO_TODO (ID, SUBJECT) VALUES (41, 'Ein PCD wurde an Sie versandt')", con).ExecuteNonQuery();
            // 004 names the database "".
            Assert.Equal(42, connector.GetNewIDFromTable("CIS_PO_TODO", ""));
        }
    }
}
