/*
 * Tests CCI, which copies one customer, a member, its organisation tree, roles and login from the
 * fixture database into a second CisDatabase. Source rows are seeded with plain SQL through Cis
 * before the target database is created. Inside each using block, Cis and the library classes read
 * the target, so the asserts check the copy. CopyData is expected to return 0 on success and -1
 * for a customer that does not exist.
 */
using System;
using CustomerInformationLib;
using PCDViewer.Tests.Support;
using Xunit;

namespace PCDViewer.Tests.CustomerInformation
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, so no other test switches the CIS
    /// connection during a copy.
    /// </summary>
    [Collection("CIS")]
    public class CciTests : IClassFixture<CisDatabase>
    {
        readonly CisDatabase source;

        public CciTests(CisDatabase source)
        {
            this.source = source;
        }

        [Fact]
        public void CopiesCustomerTreeMemberAndRolesIntoAnotherDatabase()
        {
            // Called with a connection name, newCustomer also creates a member. The query reads
            // that one member row back.
            Customer customer = Customer.newCustomer(new CustomerMember { Surname = "Admin" }, "CIS");
            int member = Convert.ToInt32(Cis.Value("SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE CUSTOMER_ID = " + customer.ID));
            Cis.Exec("INSERT INTO ADM_ROLES (ID, CUSTOMER_ID, PROJECT_ID, ROLE_NAME) VALUES (1, " + customer.ID + ", 7, 'Prüfer')",
                "INSERT INTO ADM_ROLE_ASSIGN (CUSTOMER_MEMBER_ID, ROLE_ID) VALUES (" + member + ", 1)",
                "INSERT INTO ADM_ROLE_PERMISSIONS (ROLE_ID, OBJECT_ID, TABLE_NAME, FLAG_READ) VALUES (1, 3, 'CIS_CUSTOMER', 1)");

            // The second database becomes "CIS" for the checks below.
            using (CisDatabase target = new CisDatabase())
            {
                // The arguments are the source and target connection strings, the customer id and
                // the member id.
                Assert.Equal(0, new CCI(source.ConnectionString, target.ConnectionString, customer.ID, member).CopyData());

                CustomerMember copied = new CustomerMember(member);
                // In the target, the customer is expected to be named NN and the member to have
                // the surname Dummy while keeping its customer id.
                Assert.Equal(("NN", "Dummy", customer.ID), (new Customer(customer.ID).Name, copied.Surname, copied.CustomerID));
                // Five rows are expected: the root, three levels below it and the member's node,
                // as newCustomer builds them.
                Assert.Equal(5, Cis.Value("SELECT COUNT(ID) FROM CIS_CUSTOMER_HIERARCHY"));
                Assert.Equal(1, Cis.Value("SELECT COUNT(ID) FROM CIS_DIVISION WHERE CUSTOMER_ID = " + customer.ID));
                Assert.Equal("Prüfer", new RolesCollection(member)[0].RoleName);
                // FLAG_READ reads back as a bool, so the permission row was copied with its flag
                // set.
                Assert.Equal(true, Cis.Value("SELECT FLAG_READ FROM ADM_ROLE_PERMISSIONS WHERE ROLE_ID = 1 AND TABLE_NAME = 'CIS_CUSTOMER'"));
            }
        }

        [Fact]
        public void CopiesTheMembersLogin()
        {
            Customer customer = Customer.newCustomer(new CustomerMember { Surname = "Admin" }, "CIS");
            int member = Convert.ToInt32(Cis.Value("SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE CUSTOMER_ID = " + customer.ID));
            Cis.Exec("INSERT INTO CIS_SITE_LOGIN (ID, CUSTOMER_MEMBER_ID, USERNAME, PASSWORD) VALUES (4, " + member + ", 'muster', 'geheim')");

            using (CisDatabase target = new CisDatabase())
            {
                new CCI(source.ConnectionString, target.ConnectionString, customer.ID, member).CopyData();
                PermissionData login = new PermissionData(member);
                // The login keeps its id, user name and password.
                Assert.Equal((4, "muster", "geheim"), (login.SiteLoginID, login.Username, login.Password));
            }
        }

        [Fact]
        public void CopiesEveryBranchOfTheTreeOverOnePooledConnection()
        {
            // Root 901; GF 902 with GB 904 (Abteilung 907 with FB 909 and member node 910, Abteilung 908) and GB 905; GF 903 with GB 906.
            Cis.Exec("INSERT INTO CIS_CUSTOMER (ID, NAME) VALUES (900, 'Baum AG')",
                "INSERT INTO CIS_CUSTOMER_MEMBER (ID, CUSTOMER_ID, SURNAME) VALUES (911, 900, 'Ast')",
                "INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID) VALUES (901, 900, -1, -1, -1), (902, 900, -1, -1, 901), (903, 900, -1, -1, 901), " +
                "(904, 900, -1, -1, 902), (905, 900, -1, -1, 902), (906, 900, -1, -1, 903), (907, 900, -1, -1, 904), (908, 900, -1, -1, 904), (909, 900, -1, -1, 907), (910, 900, -1, 911, 909)");

            using (CisDatabase target = new CisDatabase())
            {
                // With one pooled connection, a connection left open makes the next Open time out.
                Assert.Equal(0, new CCI(source.ConnectionString, target.ConnectionString + ";Max Pool Size=1;Connect Timeout=2", 900, 911).CopyData());
                // All ten rows arrive, covering branches from one to four levels below the root,
                // along with member 911.
                Assert.Equal((10, "Ast"), (Cis.Value("SELECT COUNT(ID) FROM CIS_CUSTOMER_HIERARCHY"), new CustomerMember(911).Surname));
            }
        }

        [Fact]
        public void CopiesShallowAndMissingTreesAndNoMissingCustomer()
        {
            // Customer 950 has no tree, 952 only a root 953 with GF 954; customer 951 does not exist.
            Cis.Exec("INSERT INTO CIS_CUSTOMER (ID, NAME) VALUES (950, 'Ohne Baum'); INSERT INTO CIS_CUSTOMER (ID, NAME) VALUES (952, 'Flach')",
                "INSERT INTO CIS_CUSTOMER_HIERARCHY (ID, CUSTOMER_ID, DIVISION_ID, CUSTOMER_MEMBER_ID, PARENT_ID) VALUES (953, 952, -1, -1, -1), (954, 952, -1, -1, 953)");

            using (CisDatabase target = new CisDatabase())
            {
                // A customer without a tree and one with only two levels both copy without error.
                Assert.Equal(0, new CCI(source.ConnectionString, target.ConnectionString, 950, -1).CopyData());
                Assert.Equal(0, new CCI(source.ConnectionString, target.ConnectionString, 952, -1).CopyData());
                // The customer with id 951 does not exist, so CopyData returns -1 and writes
                // nothing. The target then holds only the two customers above ID 1 and their two
                // hierarchy rows.
                Assert.Equal(-1, new CCI(source.ConnectionString, target.ConnectionString, 951, -1).CopyData());
                Assert.Equal((2, 2), (Cis.Value("SELECT COUNT(ID) FROM CIS_CUSTOMER WHERE ID > 1"), Cis.Value("SELECT COUNT(ID) FROM CIS_CUSTOMER_HIERARCHY")));
            }
        }
    }
}
