/*
 * Drives the member profile area end to end: the my page, the settings form, the address book and
 * the order history. Each public fact passes a private static body to SiteHost.Run. Those bodies
 * either browse as a member through a Visitor, which fetches pages and posts forms back with its
 * cookies, or call services inside a RequestContext after SignIn. The tests create their own
 * members with AccountTests.NewMember, and the seeded member plays the other party whose data must
 * stay out of reach. SaveSettings and SaveSettingsPostBack build the settings postback that three
 * facts share.
 */
using System;
using System.Linq;
using System.Web.Security;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using EPiServer.Core;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Website;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class MyProfileTests
    {
        /// <summary>
        /// Paths carry fixed page ids from the seeded page tree, so the query string picks the
        /// page.
        /// </summary>
        private const string MySettingsPage = "Templates/WineStore/Pages/MyProfile/MySettings.aspx?id=36";
        private const string AddressBookPage = "Templates/WineStore/Pages/MyProfile/AddressBook.aspx?id=37";
        /// <summary>
        /// Prefix of the unique names that ASP.NET gives controls inside the nested content areas;
        /// posted field names are built from it so they match the rendered form's controls.
        /// </summary>
        private const string Settings = "ctl00$ctl00$MainContentArea$MainContentArea$";
        /// <summary>
        /// Field prefix of the account details user control inside that content area.
        /// </summary>
        private const string Account = Settings + "AccountDetailsControl$";

        [Fact]
        public void MyPageShowsTheAccountInfoTheSideMenuAndTheMembersOwnReviews()
        {
            SiteHost.Run(MyPageShowsTheAccountInfoTheSideMenuAndTheMembersOwnReviewsInSite);
        }

        private static void MyPageShowsTheAccountInfoTheSideMenuAndTheMembersOwnReviewsInSite()
        {
            // A Visitor built with a member name browses signed in as that member.
            var html = new Visitor("anna@example.com").Get(AccountTests.MyPage);
            Assert.Contains("Anna Schmidt", html);
            Assert.Contains("<li>My page</li>", html);
            Assert.Contains("AddressBook.aspx?id=37\">Address book", html);
            using (var request = new RequestContext())
            {
                // Called before SignIn, so an anonymous request gets no success; after signing in,
                // the same call returns only the member's own reviews, including one still
                // pending.
                Assert.False(new RecentReviewsService().GetMyProfileReviews(true, "en").IsSuccess);
                request.SignIn("anna@example.com");
                var reviews = new RecentReviewsService().GetMyProfileReviews(true, "en");
                Assert.True(reviews.IsSuccess);
                Assert.Contains(reviews.Items, r => r.Header == "Proper Chianti");
                Assert.Contains(reviews.Items, r => r.IsPending);
                Assert.All(reviews.Items, r => Assert.Equal("anna@example.com", r.AuthorName));
            }
        }

        /// <summary>
        /// Fetches the page first so the visitor holds the form's state and cookies, including the
        /// AntiForgery cookie, before it posts.
        /// </summary>
        private static string SaveSettings(Visitor visitor, string firstName, string email, string currentPassword, bool offers)
        {
            visitor.Get(MySettingsPage);
            return SaveSettingsPostBack(visitor, firstName, email, currentPassword, offers);
        }

        /// <summary>
        /// Posts the save command as __EVENTTARGET, with the remaining arguments as name/value
        /// pairs. A null value stands for an unticked checkbox, so a null currentPassword leaves
        /// the change-password box off, and offers drives the receive-offers box the same way. Last
        /// name, new password and confirmation are always fixed.
        /// </summary>
        private static string SaveSettingsPostBack(Visitor visitor, string firstName, string email, string currentPassword, bool offers)
        {
            return visitor.PostBack(MySettingsPage, "__EVENTTARGET", Settings + "SaveCommand", Account + "TitleDropDownList", "Mr",
                Account + "FirstNameText", firstName, Account + "LastNameText", "Smith", Account + "EmailText", email,
                Account + "ChangePasswordOption", currentPassword == null ? null : "on", Account + "CurrentPasswordText", currentPassword,
                Account + "PasswordText", "Secret456", Account + "ConfirmPasswordText", "Secret456",
                Settings + "ProfileDetailsControl$ReceiveOffersOption", offers ? "on" : null);
        }

        [Fact]
        public void MySettingsSavesTitleNamesPasswordAndTheMailListsTickedAgain()
        {
            SiteHost.Run(MySettingsSavesTitleNamesPasswordAndTheMailListsTickedAgainInSite);
        }

        private static void MySettingsSavesTitleNamesPasswordAndTheMailListsTickedAgainInSite()
        {
            // The returned name serves as both the login name and the email.
            var name = AccountTests.NewMember("Paula");
            var visitor = new Visitor(name);
            SaveSettings(visitor, "Paul", name, "Secret123", true);
            // A right current password gives a redirect (302), then title, full name, new password
            // and the offers list are all stored. The Newsletter list stays off because this form
            // posts only the offers box.
            Assert.Equal(302, visitor.Status);
            var contact = AccountTests.ContactOf(name);
            Assert.Equal("Mr", contact["Title"]);
            Assert.Equal("Paul Smith", contact.FullName);
            Assert.True(Membership.ValidateUser(name, "Secret456"));
            Assert.True(new RegisterMailController().IsSubscribed(name, "ThirdPartyEmail"));
            Assert.False(new RegisterMailController().IsSubscribed(name, "Newsletter"));

            // Later saves leave the password box off and only flip the offers box, so both
            // unsubscribing and subscribing again take effect.
            SaveSettings(visitor, "Paul", name, null, false);
            Assert.False(new RegisterMailController().IsSubscribed(name, "ThirdPartyEmail"));
            SaveSettings(visitor, "Paul", name, null, true);
            Assert.True(new RegisterMailController().IsSubscribed(name, "ThirdPartyEmail"));
        }

        [Fact]
        public void MySettingsSavesANewEmailAndPasswordTogetherOnTheSignInRecord()
        {
            SiteHost.Run(MySettingsSavesANewEmailAndPasswordTogetherOnTheSignInRecordInSite);
        }

        private static void MySettingsSavesANewEmailAndPasswordTogetherOnTheSignInRecordInSite()
        {
            var name = AccountTests.NewMember("Nora");
            var email = "new." + name;
            SaveSettings(new Visitor(name), "Nora", email, "Secret123", false);
            Assert.Equal(email, Membership.GetUser(name).Email);
            Assert.True(Membership.ValidateUser(name, "Secret456"));
        }

        [Fact]
        public void MySettingsChangesNothingWithAWrongCurrentPasswordATakenEmailOrAForgedToken()
        {
            SiteHost.Run(MySettingsChangesNothingWithAWrongCurrentPasswordATakenEmailOrAForgedTokenInSite);
        }

        private static void MySettingsChangesNothingWithAWrongCurrentPasswordATakenEmailOrAForgedTokenInSite()
        {
            var name = AccountTests.NewMember("Rita");
            var visitor = new Visitor(name);
            // The translated error appears, and the offers box ticked in the same post is not
            // saved.
            Assert.Contains(LanguageManager.Instance.Translate("/WineStore/MyProfile/MySettings/InvalidCurrentPassword"), SaveSettings(visitor, "Paul", name, "Wrong123", true));
            Assert.False(new RegisterMailController().IsSubscribed(name, "ThirdPartyEmail"));
            // An email the seeded member already uses is refused with the duplicate-email message.
            Assert.Contains(LanguageManager.Instance.Translate("/WineStore/validation/duplicateemail"), SaveSettings(visitor, "Paul", "anna@example.com", null, false));
            visitor.Get(MySettingsPage);
            // Overwrites the cookie set by the fresh GET, so the next post has the right password
            // but a token that no longer matches.
            visitor.Cookies["AntiForgery"] = "forged";
            SaveSettingsPostBack(visitor, "Paul", name, "Secret123", false);
            // Checked after all three refused posts: name, email and old password are all
            // unchanged.
            Assert.Equal("Rita", AccountTests.ContactOf(name).FirstName);
            Assert.Equal(name, Membership.GetUser(name).Email);
            Assert.True(Membership.ValidateUser(name, "Secret123"));
        }

        /// <summary>
        /// Builds a complete address in which only title and town vary; a blank town is used to
        /// trip validation.
        /// </summary>
        private static Address NewAddress(string title, string town)
        {
            return new Address
            {
                Title = title, FirstName = "Ada", LastName = "Tester", Email = "ada@example.com", PhoneNumber = "0123",
                CountryCode = "GBR", PostalCode = "BA1 1AA", Line1 = "1 High Street", Town = town
            };
        }

        [Fact]
        public void TheAddressBookAddsEditsSetsDefaultsAndDeletesAddresses()
        {
            SiteHost.Run(TheAddressBookAddsEditsSetsDefaultsAndDeletesAddressesInSite);
        }

        private static void TheAddressBookAddsEditsSetsDefaultsAndDeletesAddressesInSite()
        {
            var name = AccountTests.NewMember("Ada");
            Guid addressId;
            using (var request = new RequestContext())
            {
                request.SignIn(name);
                // AddressService reads its key from the tokenKey cookie. Each call hands back a
                // TokenKey, and that key is set as the cookie before the next call.
                request.SetCookie("tokenKey", AntiForgeryHelper.Instance.GenerateTokenKey());
                var added = new AddressService().AddAddress(NewAddress("Home", "Bath"), true, false);
                Assert.True(added.IsSuccess);
                addressId = added.Address.AddressId;
                request.SetCookie("tokenKey", added.TokenKey);
                var edited = NewAddress("Home", "Wells");
                edited.AddressId = addressId;
                request.SetCookie("tokenKey", new AddressService().EditAddress(edited, true, true).TokenKey);
                var read = new AddressService().GetAddress(addressId).Address;
                Assert.Equal("Wells", read.Town);
                // After the edit the town has changed and both default flags read true.
                Assert.True(read.IsDefaultBillingAddress && read.IsDefaultShippingAddress);
                // Sweden is no longer served (inactive in the country table).
                var member = AccountTests.ContactOf(name);
                // Changes the country on the stored contact directly, bypassing the service, so
                // the page must still list an address whose country is inactive.
                member.ContactAddresses.Single().CountryCode = "SWE";
                member.UpdateContactAddress(member.ContactAddresses.Single());
                member.SaveChanges();
            }

            var visitor = new Visitor(name);
            Assert.Contains("BA1 1AA&nbsp;Wells", visitor.Get(AddressBookPage));
            // Posts back a control inside the first address item. Afterwards the contact has no
            // addresses, both preferred ids are cleared, and the page shows the no-default-billing
            // message.
            visitor.Post(AddressBookPage, "__EVENTTARGET", Settings + "MyAddressList$AddressItemList$ctl01$ctl00");
            var contact = AccountTests.ContactOf(name);
            Assert.Empty(contact.ContactAddresses);
            Assert.Null(contact.PreferredBillingAddressId);
            Assert.Null(contact.PreferredShippingAddressId);
            Assert.Contains(LanguageManager.Instance.Translate("/WineStore/MyProfile/AddressBook/NotSetDefaultBillingAddress"), visitor.Get(AddressBookPage));
        }

        [Fact]
        public void TheAddressServiceSavesNoInvalidAddressAndNoOtherContactsAddress()
        {
            SiteHost.Run(TheAddressServiceSavesNoInvalidAddressAndNoOtherContactsAddressInSite);
        }

        private static void TheAddressServiceSavesNoInvalidAddressAndNoOtherContactsAddressInSite()
        {
            var name = AccountTests.NewMember("Otto");
            var annasAddress = AccountTests.ContactOf("anna@example.com").ContactAddresses.First();
            using (var request = new RequestContext())
            {
                request.SignIn(name);
                request.SetCookie("tokenKey", AntiForgeryHelper.Instance.GenerateTokenKey());
                // A town of one space fails, and the result names Town as the invalid field.
                var invalid = new AddressService().AddAddress(NewAddress("Home", " "), true, false);
                Assert.False(invalid.IsSuccess);
                Assert.Contains(invalid.ValidateAddressResults, r => r.FieldName == "Town" && !r.IsValid);

                var foreign = NewAddress("Taken", "Elsewhere");
                // The other member's address id goes into an edit made by this member. The cast is
                // needed because of the contact address's id type.
                foreign.AddressId = (Guid)annasAddress.AddressId;
                request.SetCookie("tokenKey", new AddressService().EditAddress(foreign, true, true).TokenKey);
                // The other member's city stays as it was, the defaults asked for are not applied
                // to this member, and GetAddress will not return that address to this member.
                Assert.Equal(annasAddress.City, AccountTests.ContactOf("anna@example.com").ContactAddresses.Single(a => a.AddressId == annasAddress.AddressId).City);
                Assert.Null(AccountTests.ContactOf(name).PreferredBillingAddressId);
                Assert.Null(new AddressService().GetAddress((Guid)annasAddress.AddressId).Address);
            }
        }

        [Fact]
        public void MyOrdersListsTheMembersOrderAndOrderDetailShowsItsAddressItemsPaymentAndTotals_ToNoOtherMember()
        {
            SiteHost.Run(MyOrdersListsTheMembersOrderAndOrderDetailShowsItsAddressItemsPaymentAndTotals_ToNoOtherMemberInSite);
        }

        private static void MyOrdersListsTheMembersOrderAndOrderDetailShowsItsAddressItemsPaymentAndTotals_ToNoOtherMemberInSite()
        {
            var name = AccountTests.NewMember("Cora");
            using (new RequestContext())
            {
                // Gives the member an owning organization with Amount and LimitDebtAmount set
                // before PlaceOrderOnAccount pays by credit on account.
                var company = new Organization { Name = "Cora Ltd" };
                company["Amount"] = 500m;
                company["LimitDebtAmount"] = 1000m;
                company.SaveChanges();
                var contact = AccountTests.ContactOf(name);
                contact.OwnerId = company.PrimaryKeyId;
                contact.SaveChanges();
            }
            var number = CheckoutTests.PlaceOrderOnAccount(name, "W-002").OrderContent.OrderNumber;
            // The member has exactly one purchase order, looked up by the provider user key.
            var order = OrderContext.Current.GetPurchaseOrders((Guid)Membership.GetUser(name).ProviderUserKey).Single();
            var detail = "Templates/WineStore/Pages/MyProfile/OrderDetail.aspx?id=40&OrderId=" + order.OrderGroupId;

            var visitor = new Visitor(name);
            // In the list, the link to the detail page carries the order number as its text.
            Assert.Contains("OrderId=" + order.OrderGroupId + "\">" + number, visitor.Get("Templates/WineStore/Pages/MyProfile/MyOrders.aspx?id=38"));
            var html = visitor.Get(detail);
            Assert.Contains(number, html);
            Assert.Contains("12 Vintners Place", html);
            Assert.Contains("Pauillac", html);
            Assert.Contains("Credit on Account", html);
            Assert.Contains("Subtotal: £42.00", html);
            // The discount of 4.20 is a tenth of the 42.00 subtotal.
            Assert.Contains("Discount: £4.20", html);
            Assert.Contains("Shipping: £0.00", html);

            // The order's delivery method is retired since: the order still shows its shipping.
            var method = ShippingManager.GetShippingMethod(order.OrderForms[0].Shipments[0].ShippingMethodId, true);
            // Deactivates the shared shipping method, fetches the page and reactivates the method
            // before asserting, so a failing assertion cannot leave it inactive for other tests.
            method.ShippingMethod[0].IsActive = false;
            ShippingManager.SaveShipping(method);
            var retired = visitor.Get(detail);
            method.ShippingMethod[0].IsActive = true;
            ShippingManager.SaveShipping(method);
            Assert.Contains("Shipping: £0.00", retired);

            // Another member gets the not-found message on the same URL and never sees the order
            // number, either in the detail page or in their own list.
            html = new Visitor("anna@example.com").Get(detail);
            Assert.Contains("The order could not be found.", html);
            Assert.DoesNotContain(number, html);
            Assert.DoesNotContain(number, new Visitor("anna@example.com").Get("Templates/WineStore/Pages/MyProfile/MyOrders.aspx?id=38"));
        }
    }
}
