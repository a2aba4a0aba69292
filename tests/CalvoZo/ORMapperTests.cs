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
        [ORMappingField("ID", true)] public int ID;
        [ORMappingField("CUSTOMER_NO", true)] public int Number;
        [ORMappingField("NAME", false)] public string Name = "-";
        [ORMappingProperty("CITY", false)] public string City { get; set; } = "-";
    }

    [Collection("CIS")]
    public class ORMapperTests : IClassFixture<CisDatabase>
    {
        readonly Type mapped;

        public ORMapperTests(CisDatabase db)
        {
            // The class attribute holds the connection string, which is known only at run time.
            TypeBuilder tb = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("ORMapped"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("ORMapped").DefineType("KundeInCis", TypeAttributes.Public, typeof(Kunde));
            tb.SetCustomAttribute(new CustomAttributeBuilder(typeof(ORMappingClassAttribute).GetConstructor(new[] { typeof(string), typeof(string) }),
                new object[] { db.ConnectionString, "CIS_CUSTOMER" }));
            tb.DefineDefaultConstructor(MethodAttributes.Public);
            mapped = tb.CreateType();
            using (SqlConnection con = new SqlConnection(db.ConnectionString))
            {
                con.Open();
                new SqlCommand("DELETE FROM CIS_CUSTOMER WHERE ID > 1; " +
                    "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, CITY) VALUES (2, 7, 'Planet', 'Bern'); " +
                    "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, CITY) VALUES (3, 8, 'Andere', 'Zug'); " +
                    "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, CITY) VALUES (4, 9, NULL, NULL)", con).ExecuteNonQuery();
            }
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
            Assert.Equal("-", k.Name);
            Assert.Equal("-", k.City);
        }

        [Fact]
        public void LoadGivesNullForANullColumn()
        {
            Kunde k = Load(4, 9);
            Assert.Null(k.Name);
            Assert.Null(k.City);
        }
    }
}
