/*
 * Tests Customer, CustomerMainInfos and CustomerMember against the fixture database behind the CIS
 * connection name. Rows are seeded with plain SQL through Cis, then loaded, changed or created
 * through the library and read back with SQL. The tests cover loading by id or ICS number,
 * autoUpdate versus explicit saves, and the numbering and organisation tree of new customers. They
 * also cover dates under a non-default culture and logo files written from LOGO_BIN. Only the
 * pool-size test changes the CIS connection string, and it restores the old one in finally.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using CustomerInformationLib;
using PCDViewer.Tests.Support;
using PlanetTools;
using Xunit;

namespace PCDViewer.Tests.CustomerInformation
{
    [Collection("CIS")]
    public class CustomerTests : IClassFixture<CisDatabase>
    {
        [Fact]
        public void LoadsByIdAndIcsNumberWithCountryAndLock()
        {
            // A lock without a catchword: the loaders must read each column at its own position.
            Cis.Exec("INSERT INTO CIS_COUNTRY (ID, COUNTRY_DE) VALUES (49, 'Deutschland')",
                "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, ICS_NO, NAME, CITY, COUNTRY_ID, LOCK_ID, FLAG_MANDANT) VALUES (5, 105, 'ICS-5', 'Weber AG', 'Köln', 49, 3, 1)",
                "INSERT INTO CIS_CUSTOMER (ID, NAME) VALUES (6, 'Ohne Land')");
            // Loading by id and by ICS number must both reach customer 5.
            Customer byId = new Customer(5), byIcs = new Customer("ICS-5");
            CustomerMainInfos infos = new CustomerMainInfos(5);

            // A catchword that was never set is expected as an empty string, and FLAG_MANDANT 1
            // reads as true.
            Assert.Equal(("Weber AG", 105, "Deutschland", 3, "", true), (byId.Name, byId.CustomerNo, byId.Country, byId.LockID, byId.catchword, byId.FlagMandant));
            Assert.Equal((5, "Köln"), (byIcs.ID, byIcs.City));
            Assert.Equal(("Weber AG", "Deutschland", 3, ""), (infos.Name, infos.Country, infos.LockID, infos.catchword));
            // Customer 6 has no country or lock, and both loaders must still return its name.
            Assert.Equal(("Ohne Land", "Ohne Land"), (new Customer(6).Name, new CustomerMainInfos(6).Name));
        }

        [Fact]
        public void AutoUpdateSettersAndSaveWriteTheRow()
        {
            Cis.Exec("INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, COUNTRY_ID) VALUES (7, 107, 'Alt', 0)");
            // With autoUpdate on, each setter writes to the row at once. Once it is off, the
            // changes are written only by SaveCustomerMainInfos.
            Customer c = new Customer(7) { autoUpdate = true };
            c.City = "Bonn";
            c.FlagMaintenance = true;
            c.autoUpdate = false;
            c.Name = "Neu GmbH";
            c.catchword = "Dübel";
            c.ShortName = "Neu";
            c.SaveCustomerMainInfos();
            CustomerMainInfos infos = new CustomerMainInfos(7);
            // CustomerMainInfos saves its own fields to the same row, and a fresh Customer sees
            // them.
            infos.Phone = "0228-1";
            infos.standardSystemID = 4;
            infos.SaveCustomerMainInfos();

            Customer back = new Customer(7);
            Assert.Equal(("Bonn", true, "Neu GmbH", "Dübel", "0228-1"), (back.City, back.FlagMaintenance, back.Name, back.catchword, back.Phone));
            Assert.Equal(("Neu", 4), (back.ShortName, back.standardSystemID));
        }

        [Fact]
        public void NewCustomersGetTheNextNumberADivisionAndTheOrganisationTree()
        {
            CustomerMember editor = new CustomerMember { Surname = "Admin" };
            // Each of the three creation paths takes the next number in turn, starting from the
            // current maximum.
            int max = Convert.ToInt32(Cis.Value("SELECT MAX(CUSTOMER_NO) FROM CIS_CUSTOMER"));
            Customer created = Customer.newCustomer(editor);
            Customer imported = new Customer { City = "Essen", ICSNo = "ICS-9", Name = "Import AG" };
            // imported is passed by ref and carries the new ID and number afterwards.
            Customer.AddThisCustomer(ref imported);
            Customer withMember = Customer.newCustomer(editor, "CIS");

            Assert.Equal(new[] { max + 1, max + 2, max + 3 }, new[] { created.CustomerNo, imported.CustomerNo, withMember.CustomerNo });
            Assert.Equal(("Essen", "Import AG"), (new Customer(imported.ID).City, new Customer(imported.ID).Name));
            foreach (Customer c in new[] { created, imported, withMember })
            {
                // Root, Geschäftsführung, Geschäftsbereich, then the Abteilung of the new division.
                object node = Cis.Value("SELECT ID FROM CIS_CUSTOMER_HIERARCHY WHERE PARENT_ID = -1 AND CUSTOMER_ID = " + c.ID);
                // From the root, three steps down through nodes without a member reach the
                // Abteilung. That node must carry the customer's division id.
                for (int level = 0; level < 3; level++)
                    node = Cis.Value("SELECT ID FROM CIS_CUSTOMER_HIERARCHY WHERE CUSTOMER_MEMBER_ID = -1 AND PARENT_ID = " + node);
                Assert.Equal(Cis.Value("SELECT ID FROM CIS_DIVISION WHERE CUSTOMER_ID = " + c.ID), Cis.Value("SELECT DIVISION_ID FROM CIS_CUSTOMER_HIERARCHY WHERE ID = " + node));
                // Only the customer made with a connection name gets a Dummy member, and that
                // member sits under the Abteilung.
                if (c == withMember)
                    Assert.Equal(node, Cis.Value("SELECT PARENT_ID FROM CIS_CUSTOMER_HIERARCHY WHERE CUSTOMER_MEMBER_ID = (SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE SURNAME = 'Dummy' AND CUSTOMER_ID = " + c.ID + ")"));
            }
        }

        [Fact]
        public void TheFirstCustomerGetsNumberOne()
        {
            // MAX over an empty table is NULL in SQL, and numbering must still start at 1.
            Cis.Exec("DELETE FROM CIS_CUSTOMER");
            Assert.Equal(1, Customer.newCustomer(new CustomerMember { Surname = "Admin" }).CustomerNo);
        }

        [Fact]
        public void DatesAreStoredAsDatesUnderAnyCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under en-GB, day and month swap places in text, so 4 March could come back as 3
            // April if a date went through a formatted string. The columns must hold today and 4
            // March 1975 as real dates.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                Customer c = Customer.newCustomer(new CustomerMember { Surname = "Admin" }, "CIS");
                object member = Cis.Value("SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE CUSTOMER_ID = " + c.ID);
                new CustomerMember((int)member) { autoUpdate = true }.Birthdate = new DateTime(1975, 3, 4);
                Assert.Equal(new object[] { DateTime.Today, DateTime.Today, new DateTime(1975, 3, 4) },
                    new[] { "ENTRY_DATE FROM CIS_CUSTOMER WHERE ID = " + c.ID, "UP_DATE FROM CIS_CUSTOMER_MEMBER WHERE ID = " + member,
                        "BIRTHDATE FROM CIS_CUSTOMER_MEMBER WHERE ID = " + member }.Select(q => Cis.Value("SELECT " + q)));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LogoIsWrittenToTheDocumentsFolder()
        {
            // These bytes are stored in LOGO_BIN and must reappear unchanged in the written file.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAEklEQVQ4y2NgGAWjYBSMAggAAAQQAAGFP6pyAAAAAElFTkSuQmCC");
            using (SqlConnection con = Cis.Open())
            {
                SqlCommand insert = new SqlCommand("INSERT INTO CIS_CUSTOMER (ID, NAME, COUNTRY_ID, LOGO_BIN) VALUES (8, 'Logo AG', 0, @logo)", con);
                insert.Parameters.AddWithValue("@logo", png);
                insert.ExecuteNonQuery();
            }

            // The logo is written to a file named after the customer id, and the path is returned.
            // Customer 1 has no logo and gives an empty string.
            string path = Customer.getCustomerLogo(8);
            Assert.EndsWith("MandantLogo8.jpg", path);
            Assert.Equal(png, File.ReadAllBytes(path));
            File.Delete(path);
            Assert.Equal("", Customer.getCustomerLogo(1));
        }

        [Fact]
        public void LogoReadsGiveTheirConnectionBack()
        {
            // A pool of one connection: a read that keeps it makes the next one time out.
            string cis = Cis.Set("CIS", new Connector().ConnStringSQL("CIS") + ";Max Pool Size=1;Connect Timeout=2");
            try
            {
                // Both overloads run in two rounds. A connection kept by any earlier read would
                // make a later open time out.
                for (int i = 0; i < 2; i++)
                    Assert.Equal("", Customer.getCustomerLogo(1) + Customer.getCustomerLogo(1, "CIS"));
            }
            finally
            {
                Cis.Set("CIS", cis);
            }
        }
    }
}
