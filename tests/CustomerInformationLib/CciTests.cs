using System;
using CustomerInformationLib;
using PCDViewer.Tests.Support;
using Xunit;

namespace PCDViewer.Tests.CustomerInformation
{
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
            Customer customer = Customer.newCustomer(new CustomerMember { Surname = "Admin" }, "CIS");
            int member = Convert.ToInt32(Cis.Value("SELECT ID FROM CIS_CUSTOMER_MEMBER WHERE CUSTOMER_ID = " + customer.ID));
            Cis.Exec("INSERT INTO ADM_ROLES (ID, CUSTOMER_ID, PROJECT_ID, ROLE_NAME) VALUES (1, " + customer.ID + ", 7, 'Prüfer')",
                "INSERT INTO ADM_ROLE_ASSIGN (CUSTOMER_MEMBER_ID, ROLE_ID) VALUES (" + member + ", 1)",
                "INSERT INTO ADM_ROLE_PERMISSIONS (ROLE_ID, OBJECT_ID, TABLE_NAME, FLAG_READ) VALUES (1, 3, 'CIS_CUSTOMER', 1)");

            // The second database becomes "CIS" for the checks below.
            using (CisDatabase target = new CisDatabase())
            {
                Assert.Equal(0, new CCI(source.ConnectionString, target.ConnectionString, customer.ID, member).CopyData());

                CustomerMember copied = new CustomerMember(member);
                Assert.Equal(("NN", "Dummy", customer.ID), (new Customer(customer.ID).Name, copied.Surname, copied.CustomerID));
                Assert.Equal(5, Cis.Value("SELECT COUNT(ID) FROM CIS_CUSTOMER_HIERARCHY"));
                Assert.Equal(1, Cis.Value("SELECT COUNT(ID) FROM CIS_DIVISION WHERE CUSTOMER_ID = " + customer.ID));
                Assert.Equal("Prüfer", new RolesCollection(member)[0].RoleName);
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
                Assert.Equal((4, "muster", "geheim"), (login.SiteLoginID, login.Username, login.Password));
            }
        }
    }
}
