/*
 * Signs a Facebook user into a local membership account, creating one when none exists. Connect
 * parses the user's JSON and requires email, firstName and lastName. It returns the existing
 * member when exactly one already has that email. Otherwise it creates a member with a random
 * unused user name and a random password, marks it as created via Facebook, and assigns roles. It
 * then creates a customer contact and sends a localized welcome email. Random strings come from a
 * cryptographic random generator, and mail settings are read from configuration.
 */
namespace EPiServer.Business.WineStore.Controllers
{
    using System;
    using System.Configuration;
    using System.Net.Configuration;
    using System.Net.Mail;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Web.Security;
    using log4net;
    using Mediachase.Commerce.Customers;
    using System.Linq;
    using Core;
    using Extensions;
    using Helpers;

    /// <summary>
    /// A controller class for Connect with facebook function.
    /// </summary>
    public class ConnectWithFacebookController
    {
        /// <summary>
        /// Written to the member's Comment to mark accounts created through this path.
        /// </summary>
        private const string _facebookUser = "FacebookUser";
        private const string _everyoneRole = "Everyone";
        private const string _registeredRole = "Registered";
        private const string _usernameCharset = "0123456789abcdefghijklmnopqrstuvxyz";
        /// <summary>
        /// Length of generated user names; passwords use _passwordLength.
        /// </summary>
        private const int _usernameLength = 12;
        private const int _passwordLength = 11;
        private const string _passwordCharset = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ!#$%/*-_";
        private readonly ILog _logger = LogManager.GetLogger(typeof(ConnectWithFacebookController));
        /// <summary>
        /// Shared instance created when the type initializes.
        /// </summary>
        private static ConnectWithFacebookController _instance = new ConnectWithFacebookController();

        /// <summary>
        /// Gets the instance of this controller.
        /// </summary>
        public static ConnectWithFacebookController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Randoms the name of the user.
        /// </summary>
        /// <param name="userNameCharSet">The username char set.</param>
        /// <param name="userNameLength">Length of the user name.</param>
        /// <returns>An available user name.</returns>
        protected virtual string RandomUserName(string userNameCharSet, int userNameLength)
        {
            // Draws names until Membership reports no user with that name, recursing on each
            // collision.
            var userName = GenerateRandomString(userNameCharSet, userNameLength);
            if (Membership.FindUsersByName(userName).Count > 0)
            {
                return RandomUserName(userNameCharSet, userNameLength);
            }
            return userName;
        }

        /// <summary>
        /// Connects a local member account to facebook.
        /// </summary>
        /// <param name="facebookUserData">The Facebook user data (in JSON format).</param>
        /// <param name="registrationSource">The Source that customer register to winestore (Default, Facebook).</param>
        /// <returns>The membership user related to the facebook account.</returns>
        public virtual MembershipUser Connect(string facebookUserData, string registrationSource)
        {
            // Caught exceptions are kept here and logged once after the try block.
            Exception exception = null;
            MembershipUser membershipUser = null;
            try
            {
                //Parsing user's information from JSON.
                var userInfo = facebookUserData.ParseJsonToDictionary();
                string email;
                if (!userInfo.TryGetValue("email", out email))
                {
                    return null;
                }
                string firstName;
                if (!userInfo.TryGetValue("firstName", out firstName))
                {
                    return null;
                }
                string lastName;
                if (!userInfo.TryGetValue("lastName", out lastName))
                {
                    return null;
                }

                //Check whether the account (in case the account already exists, just return EPiserver MembershipUser).
                membershipUser = Membership.FindUsersByEmail(email).Cast<MembershipUser>().SingleOrDefault();
                if (membershipUser != null) //the account is already exist
                {
                    return membershipUser;
                }

                //Create a local account.
                var password = GenerateRandomPassword(_passwordLength);
                var username = RandomUserName(_usernameCharset, _usernameLength);
                
                // The user name is random and the email is the Facebook address, so the member is
                // found by email on the next connect.
                membershipUser = Membership.CreateUser(username, password, email);

                membershipUser.Comment = _facebookUser; // mark this is created by facebook
                Membership.UpdateUser(membershipUser);
                // The comment is saved before roles are assigned, so the Facebook marker is stored
                // even if a later step fails.
                new RoleHelper().AssignRolesToUser(membershipUser);

                //Creates a customer contact for his new login.
                CreateCustomerContact(firstName, lastName, email, registrationSource, membershipUser);

                //Send email information (localization).
                SendRegisterSuccessEmail(email);
            }
            catch (ArgumentException ex)
            {
                // Only these five exception types are caught and logged; any other type propagates
                // to the caller.
                exception = ex;
            }
            catch (FormatException ex)
            {

                exception = ex;
            }
            catch (MembershipCreateUserException ex)
            {

                exception = ex;
            }
            catch (ConfigurationErrorsException ex)
            {

                exception = ex;
            }
            catch (SmtpException ex)
            {

                exception = ex;
            }

            if (exception != null)
            {
                _logger.Error("Error occurred with user creation / email confirmation", exception);
            }
            // If a step after CreateUser failed, for example SMTP, the created member is still
            // returned, and null is returned only when creation itself did not happen.
            return membershipUser;
        }

        private static void CreateCustomerContact(string firstName, string lastName, string email, string registrationSource, MembershipUser user)
        {
            var customerContact = CustomerContact.CreateInstance(user);
            customerContact.FirstName = firstName;
            customerContact.LastName = lastName;
            customerContact.Email = email;
            // For example, "Ann" and "Lee" give the full name "Ann Lee".
            customerContact.FullName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", firstName, lastName);
            customerContact.RegistrationSource = registrationSource;
            customerContact.SaveChanges();
        }

        private static void SendRegisterSuccessEmail(string email)
        {
            string registerEmailSubject = LanguageManager.Instance.Translate("/WineStore/register/registeremailsubject");
            string registerEmailBody = LanguageManager.Instance.Translate("/WineStore/register/registeremailbody");
            SendMail(email, registerEmailSubject, registerEmailBody);
        }

        private static void SendMail(string toEmail, string subject, string body)
        {
            bool enableSsl;
            // A missing or unparsable Mail.EnableSsl setting means SSL is off.
            if (!bool.TryParse(ConfigurationManager.AppSettings.Get("Mail.EnableSsl"), out enableSsl))
            {
                enableSsl = false;
            }

            var smtpSection = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            var emailController = new MailController(enableSsl, false);
            // The sender address is the From value of the SMTP section in configuration.
            emailController.SendMail(smtpSection.From, toEmail, subject, body);
        }

        private static string GenerateRandomPassword(int length)
        {
            return GenerateRandomString(_passwordCharset, length);
        }

        /// <summary>
        /// Fills each position by reading 4 random bytes as a uint and taking it modulo the set's
        /// length; with a 10-character set, the value 1234567 picks index 7. A length of 0 returns
        /// an empty string, and an empty set makes the modulo throw DivideByZeroException.
        /// </summary>
        private static string GenerateRandomString(string characterSet, int length)
        {
            var buf = new char[length];
            using (var random = new RNGCryptoServiceProvider())
            {
                var bytes = new byte[4];
                for (int i = 0; i < buf.Length; i++)
                {
                    random.GetBytes(bytes);
                    buf[i] = characterSet[(int)(BitConverter.ToUInt32(bytes, 0) % (uint)characterSet.Length)];
                }
            }
            return new String(buf);
        }
    }
}
