/*
 * Drives the wine store's sign-in, account creation, Facebook connect, cart hand-over and forced
 * sign-out through HTTP requests made with Visitor objects, then checks the outcome in Membership,
 * Roles, customer contacts, carts and the SMTP pickup folder. Each [Fact] only hands a private
 * static body to SiteHost.Run, and every assertion lives in that body. NewMember, ContactOf,
 * LogIn, CreateAccount and Connect are shared helpers: LogIn, CreateAccount and Connect post
 * ASP.NET form fields by their generated control names and return the response body. Member and
 * e-mail names get a random suffix, so repeated runs against the same store do not collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Core;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Website.Helpers;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class AccountTests
    {
        /// <summary>The site's address as the pages see it, hosted in-process.</summary>
        private const string SiteUrl = "http://127.0.0.1/";
        /// <summary>
        /// Page addresses are relative to SiteUrl, and each carries the page id in its query
        /// string; the redirect assertions below compare those ids with the trailing "/id/" of a
        /// Location.
        /// </summary>
        internal const string LoginPage = "Templates/WineStore/Pages/Login.aspx?id=28";
        internal const string MyPage = "Templates/WineStore/Pages/MyProfile/MyPage.aspx?id=35";
        private const string CreateAccountPage = "Templates/WineStore/Pages/CreateAccount.aspx?id=29";
        /// <summary>
        /// Naming-container prefix of the create-user wizard's controls; the field names in
        /// CreateAccount are built on it, so it must match the markup of the create-account page.
        /// </summary>
        private const string Wizard = "ctl00$MainContentArea$CreateUserForm$";

        /// <summary>A new member (password Secret123) with roles and a contact, as an account is created.</summary>
        internal static string NewMember(string firstName)
        {
            using (new RequestContext())
            {
                var name = firstName.ToLowerInvariant() + "." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
                var user = Membership.CreateUser(name, "Secret123", name);
                // Roles are given and the contact is saved here by hand, so a member made by this
                // helper has roles and a contact like one made through the create-account page.
                new Helpers.RoleHelper().AssignRolesToUser(user);
                var contact = CustomerContact.CreateInstance(user);
                contact.FirstName = firstName;
                contact.LastName = "Tester";
                contact.FullName = firstName + " Tester";
                contact.Email = name;
                contact.SaveChanges();
                return name;
            }
        }

        internal static CustomerContact ContactOf(string userName)
        {
            // Resolves the membership user first and then asks the customer context for that
            // user's contact.
            return CustomerContext.Current.GetContactForUser(Membership.GetUser(userName));
        }

        /// <summary>The mails in the SMTP pickup folder.</summary>
        private static IEnumerable<string> PickedUpMails()
        {
            var smtp = (System.Net.Configuration.SmtpSection)System.Configuration.ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            // The pickup location from the smtp configuration is combined with the application
            // root. If the configured location is already absolute, Path.Combine returns it
            // unchanged.
            var folder = System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, smtp.SpecifiedPickupDirectory.PickupDirectoryLocation);
            // Select is lazy, so each .eml file is read only when the caller enumerates the
            // result.
            return System.IO.Directory.GetFiles(folder, "*.eml").Select(System.IO.File.ReadAllText);
        }

        private static string Translate(string key)
        {
            return LanguageManager.Instance.Translate(key);
        }

        private static string LogIn(Visitor visitor, string path, string userName, string password)
        {
            // Fills in the user name and password boxes and names the login button as the
            // submitting control, so the page handles the post as a click on that button.
            return visitor.Post(path, "ctl00$MainContentArea$txtUserName", userName, "ctl00$MainContentArea$txtPassword", password, "ctl00$MainContentArea$LoginButton", "Log in");
        }

        [Fact]
        public void AMemberSignsInAndReturnsToTheSamePageAsked()
        {
            SiteHost.Run(AMemberSignsInAndReturnsToTheSamePageAskedInSite);
        }

        private static void AMemberSignsInAndReturnsToTheSamePageAskedInSite()
        {
            // The sign-on token is asked of Commerce Manager with the credentials in the posted form, not in the address.
            var setting = EPiServer.Business.Commerce.SettingFactory.Instance.Setting;
            var link = setting.CommerceManagerLink;
            var commerceManager = new System.Net.HttpListener();
            // Both points the site's Commerce Manager link at the local listener and registers
            // that address as the listener's prefix; the finally block restores the old link.
            commerceManager.Prefixes.Add(setting.CommerceManagerLink = "http://127.0.0.1:8099/");
            commerceManager.Start();
            string asked = null;
            commerceManager.GetContextAsync().ContinueWith(t =>
            {
                // Records the path and query of the one request the listener accepts, a space, and
                // the posted body, so the assertion below can see where the credentials travelled.
                asked = t.Result.Request.Url.PathAndQuery + " " + new System.IO.StreamReader(t.Result.Request.InputStream).ReadToEnd();
                t.Result.Response.Close();
            });
            var visitor = new Visitor();
            try
            {
                // The return address is an absolute URL on this same site, so signing in is
                // expected to send the visitor straight back to it.
                LogIn(visitor, LoginPage + "&ReturnUrl=" + HttpUtility.UrlEncode(SiteUrl + MyPage), "anna@example.com", "Anna123");
            }
            finally
            {
                setting.CommerceManagerLink = link;
                commerceManager.Close();
            }
            // The token request carries only its type in the query string, while the user name and
            // password sit in the form body, URL-encoded ("@" becomes %40).
            Assert.Equal("/apps/shell/pages/login.aspx?esso_type=GenerateToken esso_u=anna%40example.com&esso_p=Anna123", asked);
            Assert.Equal(302, visitor.Status);
            Assert.Equal(SiteUrl + MyPage, visitor.Location);
            Assert.Contains("Anna Schmidt", visitor.Get(MyPage));

            // Sent to sign in by the site: the return address is a path.
            visitor = new Visitor();
            // An anonymous request for an admin resource is answered with a redirect whose
            // Location is the login page carrying a site-relative return path; the next line posts
            // the login form to that very address.
            visitor.Get("Admin/ScheduledJobs.axd");
            LogIn(visitor, visitor.Location, "siteadmin@example.com", "Admin123");
            // The redirect after sign-in stays under the site's Admin/ path and ends with the
            // resource first asked for.
            Assert.StartsWith(SiteUrl + "Admin/", visitor.Location);
            Assert.EndsWith("/ScheduledJobs.axd", visitor.Location);
            Assert.Contains("<h1>Scheduled jobs</h1>", visitor.Get("Admin/ScheduledJobs.axd"));
        }

        [Fact]
        public void LoginSendsAForeignReturnUrlToTheStartPageAndGivesWrongOrLockedAccountsTheirMessage()
        {
            SiteHost.Run(LoginSendsAForeignReturnUrlToTheStartPageAndGivesWrongOrLockedAccountsTheirMessageInSite);
        }

        private static void LoginSendsAForeignReturnUrlToTheStartPageAndGivesWrongOrLockedAccountsTheirMessageInSite()
        {
            var name = NewMember("Lou");
            var visitor = new Visitor();
            // The return address points at another host. The redirect must not go there and must
            // instead end with "/3/", the id of the start page (Default.aspx?id=3).
            LogIn(visitor, LoginPage + "&ReturnUrl=" + HttpUtility.UrlEncode("http://evil.example/"), name, "Secret123");
            Assert.Equal(302, visitor.Status);
            Assert.DoesNotContain("evil", visitor.Location);
            Assert.EndsWith("/3/", visitor.Location);

            visitor = new Visitor();
            // A wrong password and an unknown user name (next assertion) must get the same
            // message, and a failed attempt must leave the visitor signed out.
            Assert.Contains(Translate("/WineStore/login/usernameorpasswordincorrect"), LogIn(visitor, LoginPage, name, "Wrong123"));
            Assert.False(visitor.SignedIn);
            Assert.Contains(Translate("/WineStore/login/usernameorpasswordincorrect"), LogIn(visitor, LoginPage, "nobody@example.com", "Wrong123"));
            while (!Membership.GetUser(name).IsLockedOut) Membership.ValidateUser(name, "Wrong123");
            // The loop just above calls ValidateUser with a wrong password until the provider
            // locks the account. After that even the right password gets the locked-account
            // message.
            Assert.Contains(Translate("/WineStore/login/accountlocked"), LogIn(visitor, LoginPage, name, "Secret123"));
            Assert.False(visitor.SignedIn);
        }

        [Fact]
        public void ACompanyAdminIsSentFromMyPageToTheCompanyPageAndAMemberFromTheCompanyPageToMyPage()
        {
            SiteHost.Run(ACompanyAdminIsSentFromMyPageToTheCompanyPageAndAMemberFromTheCompanyPageToMyPageInSite);
        }

        private static void ACompanyAdminIsSentFromMyPageToTheCompanyPageAndAMemberFromTheCompanyPageToMyPageInSite()
        {
            var admin = new Visitor("admin@bacchus.example");
            // A visitor built with a user name is expected to be signed in as that user. For this
            // company admin, MyPage redirects to the company page (id 42), which the admin can
            // then open.
            admin.Get(MyPage);
            Assert.Equal(302, admin.Status);
            Assert.EndsWith("/42/", admin.Location);
            admin.Get("Templates/WineStore/Pages/CompanyProfile/CompanyPage.aspx?id=42");
            Assert.Equal(200, admin.Status);

            var member = new Visitor("member@bacchus.example");
            // An ordinary member of the same company is sent from the company page back to MyPage
            // (id 35).
            member.Get("Templates/WineStore/Pages/CompanyProfile/CompanyPage.aspx?id=42");
            Assert.Equal(302, member.Status);
            Assert.EndsWith("/35/", member.Location);
        }

        private static string CreateAccount(Visitor visitor, string title, string userName, string email, string password)
        {
            // The first and last names are fixed as Nina Newman. The title box is posted under its
            // plain name, outside the wizard prefix, and both check boxes are sent as "on", as a
            // checked box posts.
            return visitor.Post(CreateAccountPage, "titleComboBox", title, Wizard + "ctl02$FirstName", "Nina", Wizard + "ctl02$LastName", "Newman",
                Wizard + "ctl02$UserName", userName, Wizard + "ctl02$Email", email, Wizard + "ctl02$Password", password,
                Wizard + "ctl02$newletterCheckBox", "on", Wizard + "ctl02$TermAndConditionCheckBox", "on",
                Wizard + "CustomNavigationTemplateContainerID0$StepNextButtonButton", "Create");
        }

        [Fact]
        public void ANewVisitorCreatesAnAccountWithRolesContactAndNewsletterAndIsSignedIn()
        {
            SiteHost.Run(ANewVisitorCreatesAnAccountWithRolesContactAndNewsletterAndIsSignedInInSite);
        }

        private static void ANewVisitorCreatesAnAccountWithRolesContactAndNewsletterAndIsSignedInInSite()
        {
            var email = "nina." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var visitor = new Visitor();
            // The same string is given as user name and e-mail; the account must be created and
            // the visitor signed in by the same post.
            CreateAccount(visitor, "Mrs", email, email, "Nina1234");
            Assert.True(visitor.SignedIn);
            Assert.Contains("Registered", Roles.GetRolesForUser(email));
            var contact = ContactOf(email);
            // The title is kept as the contact's "Title" property, not as a name field.
            Assert.Equal("Mrs", contact["Title"]);
            Assert.Equal("Newman", contact.LastName);
            Assert.Equal(email, contact.Email);
            // The checked newsletter box must leave the new e-mail subscribed to the "Newsletter"
            // list.
            Assert.True(new RegisterMailController().IsSubscribed(email, "Newsletter"));
            visitor.Get(MyPage);
            Assert.Equal(200, visitor.Status);
        }

        [Fact]
        public void AnAccountCreatedOnAThreadLeftInAnOpenTransactionIsKept()
        {
            SiteHost.Run(AnAccountCreatedOnAThreadLeftInAnOpenTransactionIsKeptInSite);
        }

        /// <summary>A service call served over HTTP may leave its worker thread in a System.Transactions transaction that is never committed.</summary>
        private static void AnAccountCreatedOnAThreadLeftInAnOpenTransactionIsKeptInSite()
        {
            var email = "nina." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            // An uncommitted CommittableTransaction is made ambient on this thread before the
            // post. It is cleared in finally and never committed, so the user lookup afterwards
            // shows whether the account was stored outside that transaction.
            System.Transactions.Transaction.Current = new System.Transactions.CommittableTransaction();
            try
            {
                CreateAccount(new Visitor(), "Mrs", email, email, "Nina1234");
            }
            finally
            {
                System.Transactions.Transaction.Current = null;
            }
            Assert.NotNull(Membership.GetUser(email));
        }

        [Fact]
        public void CreateAccountRefusesATakenEmailOrUserNameAndAShortPassword()
        {
            SiteHost.Run(CreateAccountRefusesATakenEmailOrUserNameAndAShortPasswordInSite);
        }

        private static void CreateAccountRefusesATakenEmailOrUserNameAndAShortPasswordInSite()
        {
            var email = "nina." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            // The user name is new but the e-mail belongs to an existing member, so only the
            // e-mail error is expected. The next line swaps the two.
            Assert.Contains("This e-mail address is taken.", CreateAccount(new Visitor(), "Mr", email, "anna@example.com", "Nina1234"));
            Assert.Contains("This user name is taken.", CreateAccount(new Visitor(), "Mr", "anna@example.com", email, "Nina1234"));
            var visitor = new Visitor();
            // The message is the translated format with the length bounds 6 and 64 filled in.
            // "Nin1" has 4 characters, so the password is refused, no user is made and the visitor
            // stays signed out.
            Assert.Contains(string.Format(Translate("/WineStore/register/invalidpasswordformat"), 6, 64), CreateAccount(visitor, "Mr", email, email, "Nin1"));
            Assert.Null(Membership.GetUser(email));
            Assert.False(visitor.SignedIn);
        }

        private static string Connect(Visitor visitor, string connectData)
        {
            // Only the hidden field of the Facebook connect control is posted; its value is the
            // JSON that the tests build by hand.
            return visitor.Post(LoginPage, "ctl00$MainContentArea$connectWithFacebook$hidConnectData", connectData);
        }

        [Fact]
        public void FacebookConnectDataCreatesTheMemberWithContactMailsAWelcomeAndSignsIn()
        {
            SiteHost.Run(FacebookConnectDataCreatesTheMemberWithContactMailsAWelcomeAndSignsInInSite);
        }

        private static void FacebookConnectDataCreatesTheMemberWithContactMailsAWelcomeAndSignsInInSite()
        {
            var email = "fiona." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var visitor = new Visitor();
            Connect(visitor, "{\"email\":\"" + email + "\",\"firstName\":\"Fiona\",\"lastName\":\"Book\"}");
            Assert.Equal(302, visitor.Status);
            Assert.True(visitor.SignedIn);
            // Exactly one user must exist for the e-mail. Its user name is read from that user
            // rather than assumed, and used for the role and contact checks below.
            var user = Membership.FindUsersByEmail(email).Cast<MembershipUser>().Single();
            Assert.Equal("FacebookUser", user.Comment);
            Assert.Contains("Registered", Roles.GetRolesForUser(user.UserName));
            Assert.Equal("Fiona Book", ContactOf(user.UserName).FullName);
            // The welcome mail is found by looking for the member's e-mail in any picked-up
            // message.
            Assert.Contains(PickedUpMails(), m => m.Contains(email));
        }

        [Fact]
        public void FacebookConnectSignsInAnExistingMemberByEmailAndRefusesDataWithoutNames()
        {
            SiteHost.Run(FacebookConnectSignsInAnExistingMemberByEmailAndRefusesDataWithoutNamesInSite);
        }

        private static void FacebookConnectSignsInAnExistingMemberByEmailAndRefusesDataWithoutNamesInSite()
        {
            var name = NewMember("Fred");
            var visitor = new Visitor();
            // The e-mail matches an existing member while the names differ. The member must be
            // signed in without a second user being made, and the contact must keep "Fred".
            Connect(visitor, "{\"email\":\"" + name + "\",\"firstName\":\"Other\",\"lastName\":\"Name\"}");
            Assert.True(visitor.SignedIn);
            Assert.Single(Membership.FindUsersByEmail(name).Cast<MembershipUser>());
            Assert.Equal("Fred", ContactOf(name).FirstName);
            Assert.Contains("Fred Tester", visitor.Get(MyPage));

            var email = "nameless." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            visitor = new Visitor();
            // The data has no lastName, so the connect message is shown again, no one is signed in
            // and no user is created.
            Assert.Contains(Translate("/WineStore/login/connectwithfacebookmessage"), Connect(visitor, "{\"email\":\"" + email + "\",\"firstName\":\"Nora\"}"));
            Assert.False(visitor.SignedIn);
            Assert.Empty(Membership.FindUsersByEmail(email));
        }

        [Fact]
        public void SigningInMovesTheAnonymousCartAndWishListToTheMember()
        {
            SiteHost.Run(SigningInMovesTheAnonymousCartAndWishListToTheMemberInSite);
        }

        private static void SigningInMovesTheAnonymousCartAndWishListToTheMemberInSite()
        {
            var name = NewMember("Max");
            var visitor = new Visitor();
            visitor.Get("Default.aspx?id=3");
            // The anonymous-identification cookie holds Base64 of a UTF-16 string, which is the
            // anonymous user's GUID; carts are keyed by that GUID.
            var anonymousId = new Guid(Encoding.Unicode.GetString(Convert.FromBase64String(visitor.Cookies[".ASPXANONYMOUS"])));
            // Two of W-001 go into the anonymous cart, and one W-003 into the anonymous wish list
            // on the next line.
            new CartHelper(Cart.DefaultName, anonymousId).AddEntry(CatalogContext.Current.GetCatalogEntry("W-001"), 2);
            new CartHelper(CartHelper.WishListName, anonymousId).AddEntry(CatalogContext.Current.GetCatalogEntry("W-003"), 1);

            LogIn(visitor, LoginPage, name, "Secret123");
            visitor.Get(MyPage);
            // After sign-in, the following request must no longer carry the anonymous cookie.
            Assert.DoesNotContain(".ASPXANONYMOUS", visitor.Cookies.Keys);
            var userKey = (Guid)Membership.GetUser(name).ProviderUserKey;
            // Each line item is rendered as "entry quantity" (two of W-001 gives "W-001 2"), and
            // exactly one line must have moved to the member's cart; the same holds for the wish
            // list below.
            Assert.Equal(new[] { "W-001 2" }, new CartHelper(Cart.DefaultName, userKey).LineItems.Select(l => l.CatalogEntryId + " " + l.Quantity));
            Assert.Equal(new[] { "W-003 1" }, new CartHelper(CartHelper.WishListName, userKey).LineItems.Select(l => l.CatalogEntryId + " " + l.Quantity));
            // The moved lines must be gone from the anonymous cart.
            Assert.True(new CartHelper(Cart.DefaultName, anonymousId).IsEmpty);
            // A second request checks that the anonymous cookie is not issued again once the
            // visitor is signed in.
            visitor.Get(MyPage);
            Assert.DoesNotContain(".ASPXANONYMOUS", visitor.Cookies.Keys);
        }

        [Fact]
        public void ALockedOrUnapprovedMemberIsSignedOutOnTheNextRequest()
        {
            SiteHost.Run(ALockedOrUnapprovedMemberIsSignedOutOnTheNextRequestInSite);
        }

        private static void ALockedOrUnapprovedMemberIsSignedOutOnTheNextRequestInSite()
        {
            var locked = NewMember("Lars");
            var visitor = new Visitor(locked);
            visitor.Get(MyPage);
            Assert.Equal(200, visitor.Status);
            while (!Membership.GetUser(locked).IsLockedOut) Membership.ValidateUser(locked, "Wrong123");
            // The loop above locks the account while the visitor still holds a sign-in. The next
            // request must sign the visitor out and redirect to the same page as a site-root path.
            visitor.Get(MyPage);
            Assert.Equal(302, visitor.Status);
            Assert.Equal("/" + MyPage, visitor.Location);
            Assert.False(visitor.SignedIn);

            var unapproved = NewMember("Una");
            var user = Membership.GetUser(unapproved);
            // The unapproved flag only takes effect once UpdateUser saves it; the visitor's next
            // request must then find the member signed out.
            user.IsApproved = false;
            Membership.UpdateUser(user);
            visitor = new Visitor(unapproved);
            visitor.Get(MyPage);
            Assert.False(visitor.SignedIn);
        }
    }
}
