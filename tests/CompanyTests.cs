/*
 * Runs end-to-end xUnit checks of the company pages and services: the company profile, the
 * company's order list and order detail, the latest reviews, member creation and editing, member
 * addresses, and removing members. Each public fact only hands a private method to SiteHost.Run,
 * and that method does the real work. Page checks go through a Visitor signed in as a user, which
 * gets or posts forms and then checks the returned HTML, the Status and the Location. Service
 * checks create the service inside a RequestContext that has a signed-in user, and anti-forgery
 * calls also set the token cookie on that context. Some steps put data back after changing it, so
 * the site ends as it began.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Website;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class CompanyTests
    {
        /// <summary>
        /// Paths are relative with no leading slash; the page ids in the query strings pick the
        /// company pages, and OrderDetail ends in an empty OrderId value that callers complete.
        /// </summary>
        private const string Pages = "Templates/WineStore/Pages/";
        private const string CompanyPage = Pages + "CompanyProfile/CompanyPage.aspx?id=42";
        private const string MembersList = Pages + "CompanyProfile/MembersList.aspx?id=43";
        private const string CreateMember = Pages + "CompanyProfile/CreateMember.aspx?id=44";
        private const string OrderDetail = Pages + "CompanyProfile/MyOrderDetail.aspx?id=46&OrderId=";
        private const string Admin = "admin@bacchus.example";
        /// <summary>
        /// ASP.NET Web Forms joins the naming containers of nested master pages with '$' to build
        /// the posted field names, so every form key starts with this prefix.
        /// </summary>
        private const string Form = "ctl00$ctl00$MainContentArea$MainContentArea$";

        /// <summary>Fills in the create member form; a created member's edit page is then the visitor's Location.</summary>
        private static string CreateMemberForm(Visitor admin, string email, string password)
        {
            return admin.Post(CreateMember, Form + "MemberAccount$FirstNameText", "Tom", Form + "MemberAccount$LastNameText", "Baker",
                Form + "MemberAccount$EmailText", email, Form + "MemberAccount$PasswordText", password, Form + "MemberAccount$SaveButton", "Save");
        }

        /// <summary>
        /// Signs in only for the length of the using block and returns the result after the context
        /// is disposed; start is a zero-based offset and count is a page size.
        /// </summary>
        private static CompanyOrderResult CompanyOrders(string userName, int start, int count)
        {
            using (var request = new RequestContext())
            {
                request.SignIn(userName);
                return new CompanyOrderService().GetCompanyOrders(start, count);
            }
        }

        [Fact]
        public void TheCompanyAdminSeesAndEditsTheCompanyOnItsPage()
        {
            SiteHost.Run(TheCompanyAdminSeesAndEditsTheCompanyOnItsPageInSite);
        }

        private static void TheCompanyAdminSeesAndEditsTheCompanyOnItsPageInSite()
        {
            var admin = new Visitor(Admin);
            var page = admin.Get(CompanyPage);
            Assert.Contains("Company: Bacchus Trading Ltd", page);
            Assert.Contains("<li>Edward Hughes</li>", page);
            Assert.Contains("<li>Sophie Clarke</li>", page);

            // Pressing Edit switches the details to an edit form whose business category box holds
            // the stored value.
            Assert.Contains("value=\"Wine merchant\"", admin.PostBack(CompanyPage, Form + "CompanyDetails$EditButton", "Edit"));
            var field = Form + "EditCompanyAccountControl$";
            // A name that is only a space counts as empty, so the required-field message comes
            // back instead of a save.
            Assert.Contains("This field is required.", admin.PostBack(CompanyPage, field + "CompanyNameText", " ", field + "SaveButton", "Save"));
            admin.PostBack(CompanyPage, field + "CompanyNameText", "Bacchus Trading Ltd", field + "BusinessCategoryText", "Importer", field + "SaveButton", "Save");
            // A successful save answers with a redirect rather than a page.
            Assert.Equal(302, admin.Status);
            Assert.Contains("Business category: Importer", admin.Get(CompanyPage));
            // Opens the edit form again and restores the original category, so later runs and
            // other facts see the starting data.
            admin.PostBack(CompanyPage, Form + "CompanyDetails$EditButton", "Edit");
            admin.PostBack(CompanyPage, field + "BusinessCategoryText", "Wine merchant", field + "SaveButton", "Save");
        }

        [Fact]
        public void CompanyOrdersPageThroughTheMembersOrdersNewestFirstAndOpenOnTheDetailPage()
        {
            SiteHost.Run(CompanyOrdersPageThroughTheMembersOrdersNewestFirstAndOpenOnTheDetailPageInSite);
        }

        private static void CompanyOrdersPageThroughTheMembersOrdersNewestFirstAndOpenOnTheDetailPageInSite()
        {
            // Orders come from two company members, placed in this order, so the newer one must be
            // listed first.
            var first = CheckoutTests.PlaceOrderOnAccount("member@bacchus.example", "W-003").OrderContent.OrderNumber;
            var second = CheckoutTests.PlaceOrderOnAccount(Admin, "W-003").OrderContent.OrderNumber;
            using (new RequestContext())
            {
                // A contact of the company without a sign-in account.
                new CustomerContact { FullName = "Nora Vine", OwnerId = AccountTests.ContactOf(Admin).OwnerId }.SaveChanges();
            }

            // A count of 1000 is meant to fetch every order at once, so TotalCount should equal
            // the number of items returned.
            var all = CompanyOrders(Admin, 0, 1000);
            Assert.True(all.IsSuccess);
            var numbers = all.Items.Select(o => o.TrackingNumber).ToList();
            Assert.Equal(all.TotalCount, numbers.Count);
            // Newest first means descending OrderGroupId.
            Assert.Equal(all.Items.Select(o => o.OrderGroupId).OrderByDescending(id => id), all.Items.Select(o => o.OrderGroupId));
            Assert.True(numbers.IndexOf(second) < numbers.IndexOf(first));
            // Start 1 and count 2 must match items two and three of the full list; for example,
            // with orders A, B, C and D the page is B and C.
            Assert.Equal(numbers.Skip(1).Take(2), CompanyOrders(Admin, 1, 2).Items.Select(o => o.TrackingNumber));
            // A plain member gets the same company-wide list as the admin, not only their own
            // orders.
            Assert.Equal(numbers, CompanyOrders("member@bacchus.example", 0, 1000).Items.Select(o => o.TrackingNumber));
            // A start equal to TotalCount is one past the last item, so the result is an empty
            // page, not an error.
            Assert.Empty(CompanyOrders(Admin, all.TotalCount, 5).Items);

            var admin = new Visitor(Admin);
            // Takes the link pattern from the page's data attribute without its leading slash, and
            // then appends the order's OrderGroupId to it.
            var link = Regex.Match(admin.Get(CompanyPage), "data-order-link=\"/([^\"]*)\"").Groups[1].Value;
            var detail = admin.Get(link + all.Items.Single(o => o.TrackingNumber == first).OrderGroupId);
            Assert.Contains(first, detail);
            Assert.DoesNotContain("The order could not be found.", detail);

            // A user outside any company gets IsSuccess false and null Items, not an empty list.
            var none = CompanyOrders("anna@example.com", 0, 5);
            Assert.False(none.IsSuccess);
            Assert.Null(none.Items);
            // A negative start or a zero count is refused with an exception instead of a failed
            // result.
            Assert.Throws<ArgumentOutOfRangeException>(() => CompanyOrders(Admin, -1, 5));
            Assert.Throws<ArgumentOutOfRangeException>(() => CompanyOrders(Admin, 0, 0));
        }

        [Fact]
        public void CompanyLatestReviewsAreTheMembersApprovedReviewsNewestFirst()
        {
            SiteHost.Run(CompanyLatestReviewsAreTheMembersApprovedReviewsNewestFirstInSite);
        }

        private static void CompanyLatestReviewsAreTheMembersApprovedReviewsNewestFirstInSite()
        {
            using (var request = new RequestContext())
            {
                request.SignIn(Admin);
                // Expects exactly three reviews, all by company members, none pending, and in
                // descending Postdate order.
                var reviews = new RecentReviewsService().GetCompanyLatestReviews(false, "en");
                Assert.True(reviews.IsSuccess);
                Assert.Equal(3, reviews.Items.Count());
                Assert.All(reviews.Items, r => Assert.Contains(r.AuthorName, new[] { Admin, "member@bacchus.example" }));
                Assert.All(reviews.Items, r => Assert.False(r.IsPending));
                Assert.Equal(reviews.Items.Select(r => r.Postdate).OrderByDescending(d => d), reviews.Items.Select(r => r.Postdate));

                // Signing in again on the same context switches the user, and a user outside the
                // company gets a failed result.
                request.SignIn("anna@example.com");
                Assert.False(new RecentReviewsService().GetCompanyLatestReviews(false, "en").IsSuccess);
            }
        }

        private static Address MemberAddress(string town)
        {
            return new Address
            {
                Title = "Home", FirstName = "Thomas", LastName = "Baker", Email = "thomas@bacchus.example", PhoneNumber = "0113",
                CountryCode = "GBR", PostalCode = "LS1 4AP", Line1 = "3 Park Row", Town = town
            };
        }

        /// <summary>A service call as the signed-in member, with the anti-forgery token the page would hand out.</summary>
        private static RequestContext ServiceCall(string userName)
        {
            var request = new RequestContext();
            request.SignIn(userName);
            request.SetCookie("tokenKey", AntiForgeryHelper.Instance.GenerateTokenKey());
            return request;
        }

        [Fact]
        public void TheAdminAddsAMemberEditsItAndItsAddressesThenRemovesItWithItsOrders()
        {
            SiteHost.Run(TheAdminAddsAMemberEditsItAndItsAddressesThenRemovesItWithItsOrdersInSite);
        }

        private static void TheAdminAddsAMemberEditsItAndItsAddressesThenRemovesItWithItsOrdersInSite()
        {
            var admin = new Visitor(Admin);
            CreateMemberForm(admin, "tom@bacchus.example", "Secret123");
            Assert.Equal(302, admin.Status);
            // Drops the first character of the redirect target, so it matches the relative paths
            // the other requests use.
            var editMember = admin.Location.Substring(1);
            // The new member's contact id is read from the contactid query value of the edit
            // page's URL.
            var contactId = new Guid(HttpUtility.ParseQueryString(editMember.Split('?')[1])["contactid"]);
            Assert.Contains("value=\"tom@bacchus.example\"", admin.Get(editMember));
            admin.PostBack(editMember, Form + "MemberAccount$FirstNameText", "Thomas", Form + "MemberAccount$LastNameText", "Baker",
                Form + "MemberAccount$EmailText", "thomas@bacchus.example", Form + "MemberAccount$SaveButton", "Save");
            Assert.Equal(302, admin.Status);
            Assert.Contains(">Thomas Baker</a></td>", admin.Get(MembersList));

            // The order of the token steps matters: each service result carries a new TokenKey,
            // and it is put into the cookie before the next call.
            using (var request = ServiceCall(Admin))
            {
                var service = new AddressService();
                // An address with only a title fails validation and reports, among others, an
                // invalid Town; the later Single shows that it stored nothing.
                var invalid = service.AddMemberAddress(contactId, new Address { Title = "Home" }, true, false);
                Assert.False(invalid.IsSuccess);
                Assert.Contains(invalid.ValidateAddressResults, r => r.FieldName == "Town" && !r.IsValid);

                // Flags true, false make the added address the default billing address, as the
                // assertion below shows.
                request.SetCookie("tokenKey", service.AddMemberAddress(contactId, MemberAddress("Leeds"), true, false).TokenKey);
                var address = CustomerContext.Current.GetContactById(contactId).ContactAddresses.Single();
                var added = service.GetMemberAddress(contactId, (Guid)address.PrimaryKeyId.Value);
                Assert.Equal("Leeds", added.Address.Town);
                Assert.True(added.Address.IsDefaultBillingAddress);

                var changed = MemberAddress("York");
                changed.AddressId = added.Address.AddressId;
                request.SetCookie("tokenKey", added.TokenKey);
                // Editing with false, true clears the billing default and sets the shipping
                // default.
                request.SetCookie("tokenKey", service.EditMemberAddress(contactId, changed, false, true).TokenKey);
                var edited = service.GetMemberAddress(contactId, changed.AddressId).Address;
                Assert.Equal("York", edited.Town);
                Assert.False(edited.IsDefaultBillingAddress);
                Assert.True(edited.IsDefaultShippingAddress);
            }
            // The member's edit page shows the postal code followed by the edited town.
            Assert.Contains("LS1 4AP York", admin.Get(editMember));

            var order = CheckoutTests.PlaceOrderOnAccount("tom@bacchus.example", "W-003").OrderContent.OrderNumber;
            var placed = CompanyOrders(Admin, 0, 100).Items.Single(o => o.TrackingNumber == order);
            // An order placed by the new member shows up in the company list and opens on the
            // detail page.
            Assert.Contains(order, admin.Get(OrderDetail + placed.OrderGroupId));

            using (ServiceCall(Admin))
            {
                // Removing the member clears the contact's organization, and after that its orders
                // leave the company list and the detail page can no longer find them.
                Assert.True(new ProfileService().DeleteContactFromOrganization(contactId).IsSuccess);
            }
            Assert.Null(CustomerContext.Current.GetContactById(contactId).ContactOrganization);
            Assert.DoesNotContain("Thomas Baker", admin.Get(MembersList));
            Assert.DoesNotContain(CompanyOrders(Admin, 0, 100).Items, o => o.TrackingNumber == order);
            Assert.Contains("The order could not be found.", admin.Get(OrderDetail + placed.OrderGroupId));
        }

        [Fact]
        public void MemberRulesRefuseDuplicatesShortPasswordsOutsidersThePrimaryContactAndSelfRemoval()
        {
            SiteHost.Run(MemberRulesRefuseDuplicatesShortPasswordsOutsidersThePrimaryContactAndSelfRemovalInSite);
        }

        private static void MemberRulesRefuseDuplicatesShortPasswordsOutsidersThePrimaryContactAndSelfRemovalInSite()
        {
            var admin = new Visitor(Admin);
            Assert.Contains("This email address is already in use.", CreateMemberForm(admin, "member@bacchus.example", "Secret123"));
            // "Sec" has 3 characters, below the 6-character minimum, so the length message is
            // shown.
            Assert.Contains("The password must be between 6 and 64 characters long.", CreateMemberForm(admin, "new@bacchus.example", "Sec"));
            // For this contact id the edit page does not render; it redirects to a location ending
            // in the company page's id.
            admin.Get(Pages + "CompanyProfile/EditMember.aspx?id=45&contactid=3cafd255-9be8-4883-8b37-dba23eb2b8f6");
            Assert.Equal(302, admin.Status);
            Assert.EndsWith("/42/", admin.Location);

            var adminId = new Guid("4d7057c5-f7ee-426e-97ff-0f79fc9485e9");
            var memberId = new Guid("cf6b0d1a-9daf-41d9-aa1c-3d9bcb0be358");
            using (ServiceCall(Admin))
            {
                // The primary contact cannot be removed, and the reason comes back in Message.
                var refused = new ProfileService().DeleteContactFromOrganization(adminId);
                Assert.False(refused.IsSuccess);
                Assert.Equal("The company's primary contact cannot be deleted.", refused.Message);
            }
            using (ServiceCall("member@bacchus.example"))
            {
                // The result is not checked here; the assertions at the end show that this
                // self-removal left the member in the company.
                new ProfileService().DeleteContactFromOrganization(memberId);
            }
            using (ServiceCall("anna@example.com"))
            {
                // A user outside the company is refused.
                Assert.False(new ProfileService().DeleteContactFromOrganization(memberId).IsSuccess);
            }
            Assert.NotNull(CustomerContext.Current.GetContactById(adminId).ContactOrganization);
            Assert.NotNull(CustomerContext.Current.GetContactById(memberId).ContactOrganization);
        }
    }
}
