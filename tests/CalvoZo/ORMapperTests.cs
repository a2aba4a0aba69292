/*
 * Checks attribute-driven loading from SQL Server. Map builds a runtime subclass that carries the
 * class-level connection and table attribute, and DataAccessInterface.Load fills an instance from
 * the row matching its key members. The constructor runs before each test and resets the
 * CIS_CUSTOMER rows on the database shared through the CisDatabase fixture.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Reflection.Emit;
using CalvoZo.Database.MSSQL.ORMapper;
using PCDViewer.Tests.Support;
using Xunit;

namespace PCDViewer.Tests.CalvoZo
{
    public class Kunde
    {
        /// <summary>
        /// The true flag marks key columns, so Load matches on both ID and CUSTOMER_NO.
        /// </summary>
        [ORMappingField("ID", true)] public int ID;
        [ORMappingField("CUSTOMER_NO", true)] public int Number;
        [ORMappingField("NAME", false)] public string Name = "-";
        [ORMappingProperty("CITY", false)] public string City { get; set; } = "-";
    }

    public class Firma
    {
        /// <summary>
        /// Member-level table names point these at CIS_CUSTOMER, although the class is mapped to
        /// CIS_DIVISION. ID starts at 2, so Load needs no key to be set.
        /// </summary>
        [ORMappingField("CIS_CUSTOMER", "ID", true)] public int ID = 2;
        [ORMappingField("CIS_CUSTOMER", "NAME", false)] public string Name = "-";
    }

    /// <summary>
    /// Classes in the same xUnit collection do not run in parallel, so tests sharing these rows do
    /// not interleave.
    /// </summary>
    [Collection("CIS")]
    public class ORMapperTests : IClassFixture<CisDatabase>
    {
        readonly Type mapped;
        readonly string cis;

        public ORMapperTests(CisDatabase db)
        {
            cis = db.ConnectionString;
            mapped = Map(typeof(Kunde), cis, "CIS_CUSTOMER", null);
            using (SqlConnection con = new SqlConnection(db.ConnectionString))
            {
                con.Open();
                // Rows above ID 1 are replaced. Row 4 has a NULL name and city for the null test.
                new SqlCommand("DELETE FROM CIS_CUSTOMER WHERE ID > 1; " +
                    "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, CITY) VALUES (2, 7, 'Planet', 'Bern'); " +
                    "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, CITY) VALUES (3, 8, 'Andere', 'Zug'); " +
                    "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, CITY) VALUES (4, 9, NULL, NULL)", con).ExecuteNonQuery();
            }
        }

        // The connection strings of the class and of a field "Land" are known only at run time.
        static Type Map(Type parent, string con, string table, string landCon)
        {
            // Each call builds a new dynamic assembly holding one public subclass of parent, so
            // every attributed member is inherited.
            TypeBuilder tb = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("ORMapped"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("ORMapped").DefineType(parent.Name + "InCis", TypeAttributes.Public, parent);
            tb.SetCustomAttribute(new CustomAttributeBuilder(typeof(ORMappingClassAttribute).GetConstructor(new[] { typeof(string), typeof(string) }),
                new object[] { con, table }));
            if (landCon != null)
                tb.DefineField("Land", typeof(string), FieldAttributes.Public).SetCustomAttribute(new CustomAttributeBuilder(typeof(ORMappingFieldAttribute).GetConstructor(new[] { typeof(string), typeof(string), typeof(string), typeof(bool) }),
                    new object[] { landCon, "CIS_COUNTRY", "COUNTRY_DE", false }));
            // The public parameterless constructor lets Activator.CreateInstance create the mapped
            // type.
            tb.DefineDefaultConstructor(MethodAttributes.Public);
            return tb.CreateType();
        }

        Kunde Load(int id, int number)
        {
            Kunde k = (Kunde)Activator.CreateInstance(mapped);
            k.ID = id;
            k.Number = number;
            DataAccessInterface.Load(k);
            return k;
        }

        [Fact]
        public void LoadFillsFieldsAndPropertiesOfTheRowMatchingEveryKey()
        {
            Kunde k = Load(2, 7);
            Assert.Equal("Planet", k.Name);
            Assert.Equal("Bern", k.City);

            k = Load(2, 8);
            // Row 2 has customer number 7, so (2, 8) matches no row and the "-" defaults remain.
            Assert.Equal("-", k.Name);
            Assert.Equal("-", k.City);
        }

        [Fact]
        public void LoadGivesNullForANullColumn()
        {
            Kunde k = Load(4, 9);
            // NULL columns overwrite the "-" defaults with null.
            Assert.Null(k.Name);
            Assert.Null(k.City);
        }

        [Fact]
        public void LoadReadsMembersOfOtherTablesAndConnections()
        {
            Firma f = (Firma)Activator.CreateInstance(Map(typeof(Firma), cis, "CIS_DIVISION", null));
            DataAccessInterface.Load(f);
            Assert.Equal("Planet", f.Name);

            // Adding an application name keeps the same database but gives Land a connection
            // string distinct from the class's own.
            Kunde k = (Kunde)Activator.CreateInstance(Map(typeof(Kunde), cis, "CIS_CUSTOMER", cis + ";Application Name=Land"));
            k.ID = 2;
            k.Number = 7;
            DataAccessInterface.Load(k);
            Assert.Equal("Planet", k.Name);
            Assert.Equal("", k.GetType().GetField("Land").GetValue(k));

            // The class adds no mapped members of its own, so only Land is loaded.
            object o = Activator.CreateInstance(Map(typeof(object), cis + ";Application Name=Leer", "CIS_DIVISION", cis));
            DataAccessInterface.Load(o);
            Assert.Equal("", o.GetType().GetField("Land").GetValue(o));
        }
    }
}
