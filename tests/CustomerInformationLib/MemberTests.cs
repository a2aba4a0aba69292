/*
 * Checks the customer-information library's member, customer, contact, login, addition and lookup
 * types against the shared CIS database fixture. The constructor seeds customer 2 with a hierarchy
 * chain, a room, three members, a login with two roles and one extra e-mail. Tests read through
 * constructors, static finders and member properties, and write either through autoUpdate setters
 * or through explicit save calls. They then reload with a fresh object to see what reached the
 * database. Two tests repoint the "CIS" connection at an unreachable server and restore it in
 * finally, so later tests in the collection get the working connection back.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using CustomerInformationLib;
using PCDViewer.Tests.Support;
using Xunit;

namespace PCDViewer.Tests.CustomerInformation
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which matters here because some tests
    /// swap the "CIS" connection string and all of them share the same seeded rows.
    /// </summary>
    [Collection("CIS")]
    public class MemberTests : IClassFixture<CisDatabase>
    {
        /// <summary>
        /// Customer 2 with its tree (root 20 to Abteilung 23, FB 24, member node 25), a room, members
        /// 10 and 11, a login with roles and an extra e-mail; member 12 belongs to customer 1.
        /// </summary>
        public MemberTests()
        {
            // xUnit builds a new instance for every test, so this constructor runs before each
            // one. The check on customer 2 keeps the seed IDs from being inserted a second time.
            // If customer 2 exists, nothing below is re-run, even if other seeded rows have been
            // changed.
            if (Cis.Value("SELECT ID FROM CIS_CUSTOMER WHERE ID = 2") != null)
                return;
            // Cross-references must line up: member 10 points at division 23, FB 24 and room 1,
            // and node 25 links member 10 under 24. Member 12 belongs to customer 1 and is the row
            // the edit test changes, so the member 10 data other tests read stays as seeded.
            Cis.Exec("INSERT INTO CIS_COUNTRY (ID, COUNTRY_DE) VALUES (49, 'Deutschland'); INSERT INTO CIS_COUNTRY (ID, COUNTRY_DE) VALUES (43, 'Österreich')",
                "INSERT INTO CIS_CUSTOMER (ID, CUSTOMER_NO, NAME, ADDRESS, CITY, COUNTRY_ID) VALUES (2, 2, 'Berg GmbH', 'Ring 1', 'Köln', 49)",
                "INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, CUSTOMER_ID, PARENT_ID, TEXT_DE) VALUES (20, 2, -1, ''); INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, PARENT_ID, TEXT_DE) VALUES (21, 20, 'GF'); " +
                "INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, PARENT_ID, TEXT_DE) VALUES (22, 21, 'GB'); INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, CUSTOMER_ID, PARENT_ID, TEXT_DE, SHORT_TEXT) VALUES (23, 2, 22, 'Vertrieb', 'V1'); " +
                "INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, PARENT_ID, TEXT_DE) VALUES (24, 23, 'Innendienst'); INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, PARENT_ID, CUSTOMER_MEMBER_ID) VALUES (25, 24, 10)",
                "INSERT INTO CIS_LOCATION VALUES (1, 'Werk Köln'); INSERT INTO CIS_BUILDING VALUES (1, 'B1', 'Halle', 1); INSERT INTO CIS_LEVEL VALUES (1, '02', 'OG', 1); INSERT INTO CIS_ROOM VALUES (1, '17', 'Büro', 1)",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, FIRSTNAME, SURNAME, RANK, DIVISION_ID, FB_ID, ROOM_ID, EMAIL, BIRTHDATE, SIGNATURE) " +
                "VALUES (10, 2, 'Anna', 'Berg', 'Leiterin', 23, 24, 1, 'anna@berg.de', '1970-12-24', '<name>, <customer>, <division>, <email>')",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, SURNAME) VALUES (11, 2, 'Kurz'); INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, SURNAME) VALUES (12, 1, 'Alt')",
                "INSERT INTO CIS_CUSTOMER_MEMBER_ADDITIONS (ID, CUSTOMER_MEMBER_ID, EMAIL, FLAG_MAIN) VALUES (1, 10, 'anna@privat.de', 1)",
                "INSERT INTO CIS_SITE_LOGIN (ID, CUSTOMER_MEMBER_ID, USERNAME, PASSWORD, PERSONAL_NO, FLAG_ADMIN, FLAG_WRITE) VALUES (1, 10, 'aberg', 'geheim', '4711', 1, 0)",
                "INSERT INTO ADM_ROLES (ID, CUSTOMER_ID, PROJECT_ID, ROLE_NAME) VALUES (1, 2, 7, 'Prüfer'); INSERT INTO ADM_ROLES (ID, CUSTOMER_ID, PROJECT_ID, ROLE_NAME) VALUES (2, 2, 8, 'Freigeber')",
                "INSERT INTO ADM_ROLE_ASSIGN VALUES (10, 1); INSERT INTO ADM_ROLE_ASSIGN VALUES (10, 2); INSERT INTO ADM_ROLE_ASSIGN VALUES (11, 2)");
        }

        [Fact]
        public void MembersOfACustomerByIdArrayAndAsTable()
        {
            // Only members whose CUSTOMER_ID is 2 come back, so member 12 is excluded. Sorting is
            // needed because the test does not rely on the order the collection returns.
            Assert.Equal(new[] { 10, 11 }, new CustomerMemberCollection(2).Cast<CustomerMember>().Select(m => m.ID).OrderBy(id => id));
            // This static call returns the member IDs as untyped objects, which is why the
            // expected array is object[].
            Assert.Equal(new object[] { 10, 11 }, Customer.getCustomerMember4CustomerID(2).Cast<object>().OrderBy(id => id));
            // The array names member 11 twice, yet the test expects a single entry, so duplicate
            // IDs collapse to one member.
            CustomerMemberCollection picked = CustomerMemberCollection.getCustomerMembers4IDArray(new[] { 11, 11 });
            Assert.Equal((1, "Kurz"), (picked.Count, picked[0].Surname));
            DataTable table = new Customer(2).GetCustomerMemberDataTable;
            // Member 11 has no EMAIL, so the cell holds DBNull. Concatenated into a string, DBNull
            // contributes "", which gives "Kurz:".
            Assert.Equal(new[] { "Berg:anna@berg.de", "Kurz:" }, table.Rows.Cast<DataRow>().Select(r => r["SURNAME"] + ":" + r["EMAIL"]).OrderBy(s => s));
        }

        [Fact]
        public void MemberLoadsItsPartsLazily()
        {
            CustomerMember m = new CustomerMember(10);
            Assert.Equal(("Anna", "Berg", new DateTime(1970, 12, 24)), (m.FirstName, m.Surname, m.Birthdate));
            // The expected room name "B10217" is the building code "B1", the level code "02" and
            // the room number "17" from the seed rows, joined in that order.
            Assert.Equal(("Vertrieb", "Innendienst", "B10217"), (m.DivisionData.Description, m.FBData.Description, m.LocationData.RoomName));
            // ContactData.Email comes from the member's own EMAIL column. MemberEmails[0] is the
            // separate row in CIS_CUSTOMER_MEMBER_ADDITIONS.
            Assert.Equal(("anna@berg.de", "Berg GmbH", "anna@privat.de"), (m.ContactData.Email, m.CustomerMainInformations.Name, m.MemberEmails[0].AdditionValue));
            // cMember is a second way to load a member. The location name is reached from room 1
            // through level, building and location rows that all carry ID 1.
            CustomerMember listed = CustomerMember.cMember(10);
            Assert.Equal(("Berg", "Vertrieb", "Werk Köln"), (listed.Surname, listed.DivisionData.Description, listed.LocationData.LocationName));
            // Reads one column of the member row, chosen by its column name.
            Assert.Equal("Leiterin", CustomerMember.getValueFromCustomerMember("RANK", 10));
        }

        [Fact]
        public void EditedMemberAndContactDataAreWritten()
        {
            // With autoUpdate set, each property setter below must write straight away, because no
            // save method is called for the member before the reload.
            CustomerMember m = new CustomerMember(12) { autoUpdate = true };
            m.Surname = "Neumann";
            m.Birthdate = new DateTime(1980, 3, 4);
            m.FlagCard = true;
            // Setting only the room ID is enough for the reloaded LocationData to report that
            // room's description.
            m.RoomID = 1;
            // Phone is written while ContactData's autoUpdate is on. Email and PhonePrivate are
            // set with it off, so they reach the database only through the explicit save call. The
            // reload checks both paths.
            m.ContactData.autoUpdate = true;
            m.ContactData.Phone = "0221-99";
            m.ContactData.autoUpdate = false;
            m.ContactData.Email = "neu@berg.de";
            m.ContactData.PhonePrivate = "0221-5";
            m.ContactData.SaveCustomerMemberContactInfos();

            CustomerMember back = new CustomerMember(12);
            Assert.Equal(("Neumann", new DateTime(1980, 3, 4), true, "Büro"), (back.Surname, back.Birthdate, back.FlagCard, back.LocationData.RoomDescription));
            Assert.Equal(("0221-99", "neu@berg.de", "0221-5"), (back.ContactData.Phone, back.ContactData.Email, back.ContactData.PhonePrivate));
        }

        [Fact]
        public void NewMembersAndTheOneSpecialMember()
        {
            CustomerMember editor = new CustomerMember(10);
            Customer mandant = new Customer(1);
            // Creates the special member for customer 1 before the three ordinary members.
            CustomerMember special = CustomerMember.newSpecialMember(editor, mandant);
            // These are the three overloads: a Customer, a CustomerMainInfos and an explicit
            // connection name, each putting the member into division 23.
            int[] ids = { CustomerMember.newCustomerMember(editor, mandant, 23).ID, CustomerMember.newCustomerMember(editor, new CustomerMainInfos(1), 23).ID,
                CustomerMember.newCustomerMember(editor, mandant, "CIS", 23).ID };

            // Each call inserts its own row, so the three IDs differ.
            Assert.Equal(3, ids.Distinct().Count());
            foreach (int id in ids)
            {
                CustomerMember m = new CustomerMember(id);
                // A new member takes the customer passed in, the placeholder surname "-----" and
                // the division given by ID.
                Assert.Equal((1, "-----", "Vertrieb"), (m.CustomerID, m.Surname, m.DivisionData.Description));
            }
            // The flag is checked on a member freshly loaded by ID, so it must have been stored.
            Assert.True(new CustomerMember(special.ID).IsSpecialMember);
            Assert.Equal("", special.Signature);
            // A second request with the same editor and customer returns the existing special
            // member's ID instead of creating another.
            Assert.Equal(special.ID, CustomerMember.newSpecialMember(editor, mandant).ID);
        }

        [Fact]
        public void CustomersAndMembersMadeOnAnotherConnectionStayOnIt()
        {
            // "Kunden" is this database, while "CIS" points at no server.
            string cis = Cis.Set("CIS", "Data Source=127.0.0.1,1;Connect Timeout=1");
            // Set returns the previous connection string, so "Kunden" receives the working one.
            // "CIS" now targets port 1 with a one-second timeout, so any call that ignores the
            // connection name fails quickly.
            Cis.Set("Kunden", cis);
            try
            {
                Customer c = Customer.newCustomer(new CustomerMember { Surname = "Admin" }, "Kunden");
                // With autoUpdate on, the country assignment below is written at once. Setting the
                // country by name is read back later as CountryID 43, the seeded ID for that name.
                c.autoUpdate = true;
                c.Country = "Österreich";
                // A default-constructed member acts as the editor. Division 23 is the seeded
                // division, reachable through "Kunden".
                CustomerMember m = CustomerMember.newCustomerMember(new CustomerMember(), c, "Kunden", 23);
                m.autoUpdate = m.ContactData.autoUpdate = true;
                m.Surname = "Neu";
                m.ContactData.Phone = "0651-1";
                m.RoomID = 1;
                // "NN" is the name the new customer was created with. Both lookups must use
                // "Kunden", or they would hit the dead "CIS" server.
                Assert.Equal(("NN", "Büro"), (m.CustomerMainInformations.Name, m.LocationData.RoomDescription));
                Assert.Equal(("Vertrieb", "NN"), (new CustomerMember(m.ID, "Kunden").DivisionData.Description, CustomerMember.cMember(m.ID, "Kunden").CustomerMainInformations.Name));
                m = new CustomerMember(m.ID, "Kunden");
                // Reloading through "Kunden" shows that the customer's country and the member's
                // autoUpdate and contact writes all went to that connection.
                Assert.Equal((43, "Neu", "0651-1"), (new Customer(c.ID, "Kunden").CountryID, m.Surname, m.ContactData.Phone));
            }
            finally
            {
                // Restored in finally so a failing assertion does not leave "CIS" unreachable for
                // the rest of the collection.
                Cis.Set("CIS", cis);
            }
        }

        [Fact]
        public void AMemberReadFromADocumentCanBeSavedAgain()
        {
            // A member with only a surname: no e-mail and no additions.
            Cis.Exec("INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, SURNAME) VALUES (90, 1, 'Kurz')");
            CustomerMember m = new CustomerMember(90);
            // Customer 1 reads back as "Mandant". With nothing stored, the contact e-mail is ""
            // and the addition list is empty.
            Assert.Equal(("Mandant", "", 0), (m.CustomerMainInformations.Name, m.ContactData.Email, m.MemberEmails.Count));
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            // Member and customer are serialized together in one object graph, as a document would
            // hold them.
            formatter.Serialize(stream, new object[] { m, new Customer(1) });
            stream.Position = 0;
            object[] copy = (object[])formatter.Deserialize(stream);

            m = (CustomerMember)copy[0];
            // The deserialized copy has to be able to write again: autoUpdate persists Notice,
            // then contact data, a new addition and both main-info records are saved through the
            // copy.
            m.autoUpdate = true;
            m.Notice = "aus dem Dokument";
            m.ContactData.Email = "kurz@berg.de";
            m.ContactData.SaveCustomerMemberContactInfos();
            m.MemberEmails.addNewCustomerAddition("kurz@privat.de");
            m.CustomerMainInformations.SaveCustomerMainInfos();
            ((Customer)copy[1]).SaveCustomerMainInfos();
            // A fresh load from the database shows the copy's writes arrived.
            m = new CustomerMember(90);
            Assert.Equal(("aus dem Dokument", "kurz@berg.de", "kurz@privat.de"), (m.Notice, m.ContactData.Email, m.MemberEmails[0].AdditionValue));
        }

        [Fact]
        public void FailedReadsAndWritesAreReported()
        {
            // Loaded while "CIS" still works, so the collection holds member 10's one seeded
            // addition.
            CustomerMemberAdditionCollection emails = new CustomerMember(10).MemberEmails;
            // An addition of no known type has no column to be written to.
            Assert.Throws<InvalidOperationException>(() => new CustomerMemberAdditionCollection { customerMemberAdditionType = (CustomerMemberAdditionType)5 }.addNewCustomerAddition("x"));
            // Points "CIS" at a port where nothing listens, returning the working string for the
            // finally block.
            string cis = Cis.Set("CIS", "Data Source=127.0.0.1,1;Connect Timeout=1");
            try
            {
                // A failed read surfaces as SqlException and is not swallowed.
                Assert.Throws<SqlException>(() => CustomerMember.cMember(10));
                Assert.Throws<SqlException>(() => new CustomerMemberAdditionCollection(CustomerMemberAdditionType.email, 10));
                // The delete fails at the database.
                Assert.Throws<SqlException>(() => emails.removeFromDB(emails[0]));
            }
            finally
            {
                Cis.Set("CIS", cis);
            }
            // The failed removal leaves the in-memory collection unchanged, still with one entry.
            Assert.Single(emails);
        }

        [Fact]
        public void LoginRightsAndRoles()
        {
            // Permissions come from member 10's CIS_SITE_LOGIN row.
            PermissionData p = new CustomerMember(10).Permissions;
            Assert.Equal(("aberg", "geheim", 1, "4711"), (p.Username, p.Password, p.SiteLoginID, p.PersonalNo));
#pragma warning disable 618
            // FLAG_ADMIN 1 maps to true and FLAG_WRITE 0 to false.
            Assert.Equal((true, false), (p.Admin, p.Write));
#pragma warning restore 618
            // Member 10 is assigned roles 1 and 2 in ADM_ROLE_ASSIGN. Sorting makes the check
            // independent of load order.
            Assert.Equal(new[] { "Freigeber", "Prüfer" }, p.Roles.Cast<Role>().Select(r => r.RoleName).OrderBy(n => n));
            // Role 1 is the one with PROJECT_ID 7.
            Assert.Equal("Prüfer", new RolesCollection(10).GetInformationForProjectID(7).RoleName);
        }

        [Fact]
        public void ExtraContactsAreAddedMadeMainAndRemoved()
        {
            // Member 12's phone additions, to which two entries are added.
            CustomerMemberAdditionCollection phones = new CustomerMemberAdditionCollection(CustomerMemberAdditionType.phone, 12);
            phones.addNewCustomerAddition("0221-1");
            phones.addNewCustomerAddition("0221-2");
            foreach (CustomerMemberAdddition a in phones)
            {
                a.autoUpdate = true;
                // Each assignment writes at once through autoUpdate. Marking the second entry as
                // main clears the flag on the first.
                a.isMainAddition = true;
            }

            // Only the entry made main last stays main.
            CustomerMemberAdditionCollection back = new CustomerMemberAdditionCollection(CustomerMemberAdditionType.phone, 12);
            // The reloaded collection is expected in insertion order.
            Assert.Equal(new[] { "0221-1:False", "0221-2:True" }, back.Cast<CustomerMemberAdddition>().Select(a => a.AdditionValue + ":" + a.isMainAddition));
            // Removes the first entry from the database. The reload below shows only the second
            // remains.
            back.removeFromDB(back[0]);
            Assert.Equal("0221-2", new CustomerMemberAdditionCollection(CustomerMemberAdditionType.phone, 12).Cast<CustomerMemberAdddition>().Single().AdditionValue);
        }

        [Fact]
        public void LookupsOfHierarchyLocationAndCountry()
        {
            DivisionInformation division = new DivisionInformation(23);
            FBInformation fb = new FBInformation(24);
            LocationInformation location = new LocationInformation(1);
            // DivisionNo is the row's SHORT_TEXT and ParentID its PARENT_ID, 22.
            Assert.Equal(("Vertrieb", "V1", 22), (division.Description, division.DivisionNo, division.ParentID));
            Assert.Equal(("Innendienst", 23), (fb.Description, fb.ParentID));
            Assert.Equal(("B10217", "Halle", "Werk Köln"), (location.RoomName, location.BuildingDescription, location.LocationName));
            Assert.True(division.Ready && fb.Ready && location.Ready);
            // An unknown connection name leaves Ready false instead of throwing.
            Assert.False(new DivisionInformation(23, "Nirgends").Ready || new FBInformation(24, "Nirgends").Ready || new LocationInformation(1, "Nirgends").Ready);
            // The lower-case name still finds ID 49, so the country lookup ignores case.
            Assert.Equal((49, "Österreich"), (GetData.GetCountryID("deutschland"), GetData.GetCountryName(43)));
            // The Country property's TypeConverter offers the CIS_COUNTRY names as standard
            // values, for example in a property grid drop-down.
            TypeConverter countries = TypeDescriptor.GetProperties(typeof(CustomerMainInfos))["Country"].Converter;
            Assert.Equal(new[] { "Deutschland", "Österreich" }, countries.GetStandardValues().Cast<string>());
        }

        [Fact]
        public void SignaturePlaceholdersAreFilledUnlessRaw()
        {
            CustomerMember m = new CustomerMember(10);
            // Each placeholder is filled: <name> with first name and surname, <customer> with the
            // customer name, <division> with the division description, and <email> with the
            // member's own e-mail.
            Assert.Equal("Anna Berg, Berg GmbH, Vertrieb, anna@berg.de", m.Signature);
            // The static lookup by ID returns the same filled text.
            Assert.Equal("Anna Berg, Berg GmbH, Vertrieb, anna@berg.de", CustomerMember.getSignature4CustomerMember(10));
            // With RawSignature set, the stored text is returned with its placeholders untouched.
            m.RawSignature = true;
            Assert.Equal("<name>, <customer>, <division>, <email>", m.Signature);
        }
    }
}
