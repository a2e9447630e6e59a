// Stand-in for the commerce host library (Mediachase.Commerce.Security): the ASP.NET membership, role and profile providers, kept in the commerce database.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using System.Web.Security;
using Mediachase.Commerce.Core;
using Mediachase.Data.Provider;

namespace Mediachase.Commerce.Security
{
    /// <summary>A member of the commerce membership provider; UserId is the member's number (the community user ID).</summary>
    public class CommerceMembershipUser : MembershipUser
    {
        internal CommerceMembershipUser(string providerName, DataRow row)
            : base(providerName, (string)row["UserName"], (Guid)row["UserKey"], row["Email"] as string, null, row["Comment"] as string,
                   (bool)row["IsApproved"], (bool)row["IsLockedOut"], Date(row["CreationDate"]), Date(row["LastLoginDate"]),
                   Date(row["LastActivityDate"]), Date(row["LastPasswordChangedDate"]), Date(row["LastLockoutDate"]))
        {
            UserId = (int)row["UserId"];
        }

        public int UserId { get; private set; }

        private static DateTime Date(object value)
        {
            return value is DateTime ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : DateTime.MinValue;
        }
    }

    /// <summary>
    /// Membership provider over the AspNetUser table of the commerce database (connection string "EcfSqlConnection").
    /// Passwords are kept as a random salt and the SHA-256 hash of salt + UTF-8 password (both Base64). Wrong passwords
    /// are counted within passwordAttemptWindow minutes; reaching maxInvalidPasswordAttempts locks the member out.
    /// Configuration: applicationName, minRequiredPasswordLength, minRequiredNonalphanumericCharacters,
    /// maxInvalidPasswordAttempts, passwordAttemptWindow, requiresUniqueEmail, passwordStrengthRegularExpression;
    /// enablePasswordRetrieval, enablePasswordReset and requiresQuestionAndAnswer may only be false, passwordFormat only Hashed.
    /// </summary>
    public class CommerceMembershipProvider : MembershipProvider
    {
        private const string Columns = "UserId, UserKey, UserName, Email, Comment, IsApproved, IsLockedOut, CreationDate, LastLoginDate, " +
                                       "LastActivityDate, LastPasswordChangedDate, LastLockoutDate, PasswordHash, PasswordSalt, " +
                                       "FailedPasswordAttemptCount, FailedPasswordAttemptWindowStart";

        private string _applicationName;
        private int _minRequiredPasswordLength;
        private int _minRequiredNonalphanumericCharacters;
        private int _maxInvalidPasswordAttempts;
        private int _passwordAttemptWindow;
        private bool _requiresUniqueEmail;
        private string _passwordStrengthRegularExpression;

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null) throw new ArgumentNullException("config");
            base.Initialize(string.IsNullOrEmpty(name) ? "CommerceMembershipProvider" : name, config);
            _applicationName = AccountStore.Take(config, "applicationName", HostingEnvironment.ApplicationVirtualPath ?? "/");
            _minRequiredPasswordLength = int.Parse(AccountStore.Take(config, "minRequiredPasswordLength", "7"), CultureInfo.InvariantCulture);
            _minRequiredNonalphanumericCharacters = int.Parse(AccountStore.Take(config, "minRequiredNonalphanumericCharacters", "1"), CultureInfo.InvariantCulture);
            _maxInvalidPasswordAttempts = int.Parse(AccountStore.Take(config, "maxInvalidPasswordAttempts", "5"), CultureInfo.InvariantCulture);
            _passwordAttemptWindow = int.Parse(AccountStore.Take(config, "passwordAttemptWindow", "10"), CultureInfo.InvariantCulture);
            _requiresUniqueEmail = bool.Parse(AccountStore.Take(config, "requiresUniqueEmail", "true"));
            _passwordStrengthRegularExpression = AccountStore.Take(config, "passwordStrengthRegularExpression", string.Empty);
            foreach (var flag in new[] { "enablePasswordRetrieval", "enablePasswordReset", "requiresQuestionAndAnswer" })
            {
                if (bool.Parse(AccountStore.Take(config, flag, "false"))) throw new ProviderException(flag + " is not supported by " + Name + ".");
            }
            if (AccountStore.Take(config, "passwordFormat", "Hashed") != "Hashed") throw new ProviderException("Only the Hashed passwordFormat is supported by " + Name + ".");
            AccountStore.CheckNoneLeft(config, Name);
        }

        public override string ApplicationName { get { return _applicationName; } set { _applicationName = value; } }
        public override bool EnablePasswordReset { get { return false; } }
        public override bool EnablePasswordRetrieval { get { return false; } }
        public override int MaxInvalidPasswordAttempts { get { return _maxInvalidPasswordAttempts; } }
        public override int MinRequiredNonAlphanumericCharacters { get { return _minRequiredNonalphanumericCharacters; } }
        public override int MinRequiredPasswordLength { get { return _minRequiredPasswordLength; } }
        public override int PasswordAttemptWindow { get { return _passwordAttemptWindow; } }
        public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Hashed; } }
        public override string PasswordStrengthRegularExpression { get { return _passwordStrengthRegularExpression; } }
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { return _requiresUniqueEmail; } }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer,
            bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            username = username == null ? null : username.Trim();
            email = email == null ? null : email.Trim();
            if (string.IsNullOrEmpty(username) || username.Length > 256 || username.Contains(","))
            {
                status = MembershipCreateStatus.InvalidUserName;
                return null;
            }
            if (!IsValidPassword(username, password, true))
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }
            if ((_requiresUniqueEmail && string.IsNullOrEmpty(email)) || (email != null && email.Length > 256))
            {
                status = MembershipCreateStatus.InvalidEmail;
                return null;
            }
            if (providerUserKey != null && !(providerUserKey is Guid))
            {
                status = MembershipCreateStatus.InvalidProviderUserKey;
                return null;
            }
            var key = providerUserKey == null ? Guid.NewGuid() : (Guid)providerUserKey;
            if (FindRow("LoweredUserName = @Value", username.ToLowerInvariant()) != null)
            {
                status = MembershipCreateStatus.DuplicateUserName;
                return null;
            }
            if (_requiresUniqueEmail && FindRow("LoweredEmail = @Value", email.ToLowerInvariant()) != null)
            {
                status = MembershipCreateStatus.DuplicateEmail;
                return null;
            }
            if (AccountStore.Query("SELECT UserId FROM AspNetUser WHERE UserKey = @UserKey", AccountStore.Parameter("UserKey", key)).Rows.Count > 0)
            {
                status = MembershipCreateStatus.DuplicateProviderUserKey;
                return null;
            }
            string salt = NewSalt();
            var now = DateTime.UtcNow;
            AccountStore.Execute("INSERT INTO AspNetUser (UserKey, ApplicationName, UserName, LoweredUserName, Email, LoweredEmail, Comment, PasswordHash, PasswordSalt, " +
                                 "IsApproved, IsLockedOut, CreationDate, LastLoginDate, LastActivityDate, LastPasswordChangedDate, FailedPasswordAttemptCount) " +
                                 "VALUES (@UserKey, @ApplicationName, @UserName, @LoweredUserName, @Email, @LoweredEmail, NULL, @PasswordHash, @PasswordSalt, " +
                                 "@IsApproved, 0, @Now, @Now, @Now, @Now, 0)",
                AccountStore.Parameter("UserKey", key), AccountStore.Parameter("ApplicationName", _applicationName),
                AccountStore.Parameter("UserName", username), AccountStore.Parameter("LoweredUserName", username.ToLowerInvariant()),
                AccountStore.Parameter("Email", email), AccountStore.Parameter("LoweredEmail", email == null ? null : email.ToLowerInvariant()),
                AccountStore.Parameter("PasswordHash", Hash(password, salt)), AccountStore.Parameter("PasswordSalt", salt),
                AccountStore.Parameter("IsApproved", isApproved ? 1 : 0), AccountStore.Parameter("Now", now));
            status = MembershipCreateStatus.Success;
            return GetUser(username, false);
        }

        public override bool ValidateUser(string username, string password)
        {
            var row = string.IsNullOrEmpty(username) ? null : FindRow("LoweredUserName = @Value", username.Trim().ToLowerInvariant());
            if (row == null || (bool)row["IsLockedOut"] || !(bool)row["IsApproved"]) return false;
            if (!CheckPassword(row, password)) return false;
            var now = DateTime.UtcNow;
            AccountStore.Execute("UPDATE AspNetUser SET LastLoginDate = @Now, LastActivityDate = @Now WHERE UserId = @UserId",
                AccountStore.Parameter("Now", now), AccountStore.Parameter("UserId", row["UserId"]));
            return true;
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            var row = string.IsNullOrEmpty(username) ? null : FindRow("LoweredUserName = @Value", username.Trim().ToLowerInvariant());
            if (row == null || (bool)row["IsLockedOut"] || !CheckPassword(row, oldPassword)) return false;
            var args = new ValidatePasswordEventArgs(username, newPassword, false);
            if (!IsValidPassword(username, newPassword, false, args))
            {
                throw args.FailureInformation ?? new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "The new password must have at least {0} characters, {1} of them not letters or digits.", _minRequiredPasswordLength, _minRequiredNonalphanumericCharacters), "newPassword");
            }
            string salt = NewSalt();
            AccountStore.Execute("UPDATE AspNetUser SET PasswordHash = @PasswordHash, PasswordSalt = @PasswordSalt, LastPasswordChangedDate = @Now WHERE UserId = @UserId",
                AccountStore.Parameter("PasswordHash", Hash(newPassword, salt)), AccountStore.Parameter("PasswordSalt", salt),
                AccountStore.Parameter("Now", DateTime.UtcNow), AccountStore.Parameter("UserId", row["UserId"]));
            return true;
        }

        /// <summary>The member with this name, or null. (Activity is recorded at sign-in, not on look-ups.)</summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            var row = string.IsNullOrEmpty(username) ? null : FindRow("LoweredUserName = @Value", username.Trim().ToLowerInvariant());
            return row == null ? null : new CommerceMembershipUser(Name, row);
        }

        /// <summary>The member with this key (a Guid), or null.</summary>
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            if (providerUserKey == null) throw new ArgumentNullException("providerUserKey");
            if (!(providerUserKey is Guid)) throw new ArgumentException("The provider user key is not a Guid.", "providerUserKey");
            var row = FindRow("UserKey = @Value", providerUserKey);
            return row == null ? null : new CommerceMembershipUser(Name, row);
        }

        public override string GetUserNameByEmail(string email)
        {
            var row = email == null ? FindRow("LoweredEmail IS NULL AND @Value IS NULL", null) : FindRow("LoweredEmail = @Value", email.Trim().ToLowerInvariant());
            return row == null ? null : (string)row["UserName"];
        }

        /// <summary>Stores the member's e-mail, comment and approval.</summary>
        public override void UpdateUser(MembershipUser user)
        {
            if (user == null) throw new ArgumentNullException("user");
            var row = FindRow("LoweredUserName = @Value", user.UserName.ToLowerInvariant());
            if (row == null) throw new ProviderException("No member named '" + user.UserName + "'.");
            string email = user.Email == null ? null : user.Email.Trim();
            if (_requiresUniqueEmail)
            {
                var holder = string.IsNullOrEmpty(email) ? null : FindRow("LoweredEmail = @Value", email.ToLowerInvariant());
                if (string.IsNullOrEmpty(email) || (holder != null && (int)holder["UserId"] != (int)row["UserId"]))
                {
                    throw new ProviderException("The e-mail address '" + email + "' is missing or taken by another member.");
                }
            }
            AccountStore.Execute("UPDATE AspNetUser SET Email = @Email, LoweredEmail = @LoweredEmail, Comment = @Comment, IsApproved = @IsApproved WHERE UserId = @UserId",
                AccountStore.Parameter("Email", email), AccountStore.Parameter("LoweredEmail", email == null ? null : email.ToLowerInvariant()),
                AccountStore.Parameter("Comment", user.Comment), AccountStore.Parameter("IsApproved", user.IsApproved ? 1 : 0),
                AccountStore.Parameter("UserId", row["UserId"]));
        }

        /// <summary>Removes the member (with deleteAllRelatedData, also its roles); false if there is no such member.</summary>
        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            var row = string.IsNullOrEmpty(username) ? null : FindRow("LoweredUserName = @Value", username.Trim().ToLowerInvariant());
            if (row == null) return false;
            using (var scope = new TransactionScope())
            {
                if (deleteAllRelatedData)
                {
                    AccountStore.Execute("DELETE FROM AspNetUserRole WHERE UserId = @UserId", AccountStore.Parameter("UserId", row["UserId"]));
                    AccountStore.Execute("DELETE FROM CommerceRoleAssignment WHERE UserKey = @UserKey", AccountStore.Parameter("UserKey", row["UserKey"]));
                    AccountStore.Execute("DELETE FROM CustomerProfile WHERE UserKey = @UserKey", AccountStore.Parameter("UserKey", row["UserKey"]));
                }
                AccountStore.Execute("DELETE FROM AspNetUser WHERE UserId = @UserId", AccountStore.Parameter("UserId", row["UserId"]));
                scope.Complete();
            }
            return true;
        }

        /// <summary>Members whose name matches the pattern (SQL LIKE: % and _ are wildcards), by name.</summary>
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            return Find("LoweredUserName LIKE @Value", (usernameToMatch ?? string.Empty).ToLowerInvariant(), pageIndex, pageSize, out totalRecords);
        }

        /// <summary>Members whose e-mail matches the pattern (SQL LIKE), by name.</summary>
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            return emailToMatch == null
                ? Find("LoweredEmail IS NULL AND @Value IS NULL", null, pageIndex, pageSize, out totalRecords)
                : Find("LoweredEmail LIKE @Value", emailToMatch.ToLowerInvariant(), pageIndex, pageSize, out totalRecords);
        }

        public override bool UnlockUser(string userName)
        {
            var row = string.IsNullOrEmpty(userName) ? null : FindRow("LoweredUserName = @Value", userName.Trim().ToLowerInvariant());
            if (row == null) return false;
            AccountStore.Execute("UPDATE AspNetUser SET IsLockedOut = 0, FailedPasswordAttemptCount = 0, FailedPasswordAttemptWindowStart = NULL WHERE UserId = @UserId",
                AccountStore.Parameter("UserId", row["UserId"]));
            return true;
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Membership.GetAllUsers ends here and throws NotSupportedException in this stub. A
        /// working membership provider returns the requested page of members and the total count.
        /// </summary>
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Membership.GetNumberOfUsersOnline ends here and throws NotSupportedException in this
        /// stub. A working membership provider returns a count.
        /// </summary>
        public override int GetNumberOfUsersOnline()
        {
            throw new NotSupportedException();
        }

        public override string GetPassword(string username, string answer)
        {
            throw new NotSupportedException();
        }

        public override string ResetPassword(string username, string answer)
        {
            throw new NotSupportedException();
        }

        private DataRow FindRow(string condition, object value)
        {
            var table = AccountStore.Query("SELECT " + Columns + " FROM AspNetUser WHERE ApplicationName = @ApplicationName AND " + condition + " ORDER BY UserId",
                AccountStore.Parameter("ApplicationName", _applicationName), AccountStore.Parameter("Value", value));
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        private MembershipUserCollection Find(string condition, string value, int pageIndex, int pageSize, out int totalRecords)
        {
            if (pageIndex < 0) throw new ArgumentException("The page index cannot be negative.", "pageIndex");
            if (pageSize < 1) throw new ArgumentException("The page size must be positive.", "pageSize");
            var rows = AccountStore.Query("SELECT " + Columns + " FROM AspNetUser WHERE ApplicationName = @ApplicationName AND " + condition + " ORDER BY UserName",
                AccountStore.Parameter("ApplicationName", _applicationName), AccountStore.Parameter("Value", value)).Rows.Cast<DataRow>().ToList();
            totalRecords = rows.Count;
            var users = new MembershipUserCollection();
            foreach (var row in rows.Skip((int)Math.Min((long)pageIndex * pageSize, int.MaxValue)).Take(pageSize))
            {
                users.Add(new CommerceMembershipUser(Name, row));
            }
            return users;
        }

        private bool IsValidPassword(string username, string password, bool isNewUser, ValidatePasswordEventArgs args = null)
        {
            if (string.IsNullOrEmpty(password) || password.Length < _minRequiredPasswordLength || password.Length > 128) return false;
            if (password.Count(c => !char.IsLetterOrDigit(c)) < _minRequiredNonalphanumericCharacters) return false;
            if (!string.IsNullOrEmpty(_passwordStrengthRegularExpression) && !Regex.IsMatch(password, _passwordStrengthRegularExpression)) return false;
            args = args ?? new ValidatePasswordEventArgs(username, password, isNewUser);
            OnValidatingPassword(args);
            return !args.Cancel;
        }

        /// <summary>True if the password is right. A wrong one is counted, and locks the member out at the maximum.</summary>
        private bool CheckPassword(DataRow row, string password)
        {
            var userId = AccountStore.Parameter("UserId", row["UserId"]);
            var now = DateTime.UtcNow;
            if (password != null && Hash(password, (string)row["PasswordSalt"]) == (string)row["PasswordHash"])
            {
                AccountStore.Execute("UPDATE AspNetUser SET FailedPasswordAttemptCount = 0, FailedPasswordAttemptWindowStart = NULL WHERE UserId = @UserId", userId);
                return true;
            }
            int count = (int)row["FailedPasswordAttemptCount"];
            var windowStart = row["FailedPasswordAttemptWindowStart"] is DateTime ? (DateTime)row["FailedPasswordAttemptWindowStart"] : DateTime.MinValue;
            if (count == 0 || windowStart.AddMinutes(_passwordAttemptWindow) < now)
            {
                count = 1;
                windowStart = now;
            }
            else
            {
                count++;
            }
            bool locked = count >= _maxInvalidPasswordAttempts;
            AccountStore.Execute("UPDATE AspNetUser SET FailedPasswordAttemptCount = @Count, FailedPasswordAttemptWindowStart = @WindowStart" +
                                 (locked ? ", IsLockedOut = 1, LastLockoutDate = @Now" : string.Empty) + " WHERE UserId = @UserId",
                AccountStore.Parameter("Count", count), AccountStore.Parameter("WindowStart", windowStart), AccountStore.Parameter("Now", now), userId);
            return false;
        }

        private static string NewSalt()
        {
            var salt = new byte[16];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(salt);
            }
            return Convert.ToBase64String(salt);
        }

        private static string Hash(string password, string salt)
        {
            var saltBytes = Convert.FromBase64String(salt);
            var passwordBytes = Encoding.UTF8.GetBytes(password);
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(saltBytes.Concat(passwordBytes).ToArray()));
            }
        }
    }

    /// <summary>Role provider over the AspNetRole and AspNetUserRole tables; role and user names are matched ignoring case,
    /// and users are the members of the AspNetUser table of the same application. Configuration: applicationName.</summary>
    public class CommerceRoleProvider : RoleProvider
    {
        private string _applicationName;

        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null) throw new ArgumentNullException("config");
            base.Initialize(string.IsNullOrEmpty(name) ? "CommerceRoleProvider" : name, config);
            _applicationName = AccountStore.Take(config, "applicationName", HostingEnvironment.ApplicationVirtualPath ?? "/");
            AccountStore.CheckNoneLeft(config, Name);
        }

        public override string ApplicationName { get { return _applicationName; } set { _applicationName = value; } }

        public override void CreateRole(string roleName)
        {
            CheckName(roleName, "roleName");
            if (RoleExists(roleName)) throw new ProviderException("The role '" + roleName + "' already exists.");
            AccountStore.Execute("INSERT INTO AspNetRole (ApplicationName, RoleName, LoweredRoleName) VALUES (@ApplicationName, @RoleName, @LoweredRoleName)",
                AccountStore.Parameter("ApplicationName", _applicationName), AccountStore.Parameter("RoleName", roleName.Trim()),
                AccountStore.Parameter("LoweredRoleName", roleName.Trim().ToLowerInvariant()));
        }

        public override bool RoleExists(string roleName)
        {
            CheckName(roleName, "roleName");
            return RoleId(roleName) != null;
        }

        public override string[] GetAllRoles()
        {
            return Strings("SELECT RoleName FROM AspNetRole WHERE ApplicationName = @ApplicationName ORDER BY RoleName");
        }

        public override string[] GetRolesForUser(string username)
        {
            CheckName(username, "username");
            return Strings("SELECT r.RoleName FROM AspNetRole r JOIN AspNetUserRole ur ON ur.RoleId = r.RoleId JOIN AspNetUser u ON u.UserId = ur.UserId " +
                           "WHERE r.ApplicationName = @ApplicationName AND u.LoweredUserName = @Name ORDER BY r.RoleName", username);
        }

        /// <summary>The user names of the role's members; the role must exist.</summary>
        public override string[] GetUsersInRole(string roleName)
        {
            CheckName(roleName, "roleName");
            if (RoleId(roleName) == null) throw new ProviderException("The role '" + roleName + "' was not found.");
            return Strings("SELECT u.UserName FROM AspNetUser u JOIN AspNetUserRole ur ON ur.UserId = u.UserId JOIN AspNetRole r ON r.RoleId = ur.RoleId " +
                           "WHERE r.ApplicationName = @ApplicationName AND r.LoweredRoleName = @Name ORDER BY u.UserName", roleName);
        }

        public override bool IsUserInRole(string username, string roleName)
        {
            CheckName(username, "username");
            CheckName(roleName, "roleName");
            return GetRolesForUser(username).Contains(roleName.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Adds each user to each role; all users and roles must exist and no user may be in one of the roles already.</summary>
        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            var pairs = Pairs(usernames, roleNames);
            var taken = pairs.FirstOrDefault(p => p.IsMember);
            if (taken != null) throw new ProviderException("The user '" + taken.UserName + "' is already in the role '" + taken.RoleName + "'.");
            using (var scope = new TransactionScope())
            {
                foreach (var pair in pairs)
                {
                    AccountStore.Execute("INSERT INTO AspNetUserRole (UserId, RoleId) VALUES (@UserId, @RoleId)",
                        AccountStore.Parameter("UserId", pair.UserId), AccountStore.Parameter("RoleId", pair.RoleId));
                }
                scope.Complete();
            }
        }

        /// <summary>Removes each user from each role; all users and roles must exist and each user must be in each role.</summary>
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            var pairs = Pairs(usernames, roleNames);
            var missing = pairs.FirstOrDefault(p => !p.IsMember);
            if (missing != null) throw new ProviderException("The user '" + missing.UserName + "' is not in the role '" + missing.RoleName + "'.");
            using (var scope = new TransactionScope())
            {
                foreach (var pair in pairs)
                {
                    AccountStore.Execute("DELETE FROM AspNetUserRole WHERE UserId = @UserId AND RoleId = @RoleId",
                        AccountStore.Parameter("UserId", pair.UserId), AccountStore.Parameter("RoleId", pair.RoleId));
                }
                scope.Complete();
            }
        }

        /// <summary>
        /// Roles.DeleteRole and Roles.FindUsersInRole end in these overrides and throw
        /// NotSupportedException in this stub. A working role provider deletes the role or returns
        /// the matching user names.
        /// </summary>
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            throw new NotSupportedException();
        }

        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            throw new NotSupportedException();
        }

        /// <summary>Every user given with every role given, and whether the user is in the role.</summary>
        private List<Pair> Pairs(string[] usernames, string[] roleNames)
        {
            if (usernames == null) throw new ArgumentNullException("usernames");
            if (roleNames == null) throw new ArgumentNullException("roleNames");
            var roles = roleNames.Distinct(StringComparer.OrdinalIgnoreCase).Select(roleName =>
            {
                CheckName(roleName, "roleNames");
                var id = RoleId(roleName);
                if (id == null) throw new ProviderException("The role '" + roleName + "' was not found.");
                return Tuple.Create(id.Value, roleName);
            }).ToList();
            var result = new List<Pair>();
            foreach (var username in usernames.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                CheckName(username, "usernames");
                var user = AccountStore.Query("SELECT UserId FROM AspNetUser WHERE ApplicationName = @ApplicationName AND LoweredUserName = @Name",
                    AccountStore.Parameter("ApplicationName", _applicationName), AccountStore.Parameter("Name", username.Trim().ToLowerInvariant()));
                if (user.Rows.Count == 0) throw new ProviderException("The user '" + username + "' was not found.");
                int userId = (int)user.Rows[0]["UserId"];
                foreach (var role in roles)
                {
                    bool member = AccountStore.Query("SELECT 1 FROM AspNetUserRole WHERE UserId = @UserId AND RoleId = @RoleId",
                        AccountStore.Parameter("UserId", userId), AccountStore.Parameter("RoleId", role.Item1)).Rows.Count > 0;
                    result.Add(new Pair { UserId = userId, UserName = username, RoleId = role.Item1, RoleName = role.Item2, IsMember = member });
                }
            }
            return result;
        }

        private int? RoleId(string roleName)
        {
            var table = AccountStore.Query("SELECT RoleId FROM AspNetRole WHERE ApplicationName = @ApplicationName AND LoweredRoleName = @Name",
                AccountStore.Parameter("ApplicationName", _applicationName), AccountStore.Parameter("Name", roleName.Trim().ToLowerInvariant()));
            return table.Rows.Count == 0 ? (int?)null : (int)table.Rows[0]["RoleId"];
        }

        private string[] Strings(string sql, string name = null)
        {
            return AccountStore.Query(sql, AccountStore.Parameter("ApplicationName", _applicationName),
                    AccountStore.Parameter("Name", name == null ? null : name.Trim().ToLowerInvariant()))
                .Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
        }

        private sealed class Pair
        {
            public int UserId;
            public string UserName;
            public int RoleId;
            public string RoleName;
            public bool IsMember;
        }

        private static void CheckName(string name, string parameter)
        {
            if (name == null) throw new ArgumentNullException(parameter);
            if (name.Trim().Length == 0 || name.Contains(",")) throw new ArgumentException("A user or role name may not be empty or contain a comma.", parameter);
        }
    }

    /// <summary>Profile provider over the CustomerProfile table (a member's State, read by SecurityContext); an anonymous
    /// visitor has no stored profile. Only deleting is supported. Configuration: applicationName.</summary>
    public class CommerceProfileProvider : System.Web.Profile.ProfileProvider
    {
        public override void Initialize(string name, NameValueCollection config)
        {
            if (config == null) throw new ArgumentNullException("config");
            base.Initialize(string.IsNullOrEmpty(name) ? "CommerceProfileProvider" : name, config);
            ApplicationName = AccountStore.Take(config, "applicationName", HostingEnvironment.ApplicationVirtualPath ?? "/");
            AccountStore.CheckNoneLeft(config, Name);
        }

        public override string ApplicationName { get; set; }

        /// <summary>Removes the stored profiles of these members; the number removed.</summary>
        public override int DeleteProfiles(string[] usernames)
        {
            return usernames.Select(n => Membership.GetUser(n)).Where(u => u != null)
                .Sum(u => AccountStore.Execute("DELETE FROM CustomerProfile WHERE UserKey = @UserKey", AccountStore.Parameter("UserKey", u.ProviderUserKey)));
        }

        public override int DeleteProfiles(System.Web.Profile.ProfileInfoCollection profiles)
        {
            return DeleteProfiles(profiles.Cast<System.Web.Profile.ProfileInfo>().Select(p => p.UserName).ToArray());
        }

        /// <summary>
        /// Reading or saving a profile property through ProfileBase reaches GetPropertyValues or
        /// SetPropertyValues, and both throw here. A working profile provider returns and stores
        /// the values.
        /// </summary>
        public override System.Configuration.SettingsPropertyValueCollection GetPropertyValues(System.Configuration.SettingsContext context, System.Configuration.SettingsPropertyCollection collection) => throw new NotSupportedException();
        public override void SetPropertyValues(System.Configuration.SettingsContext context, System.Configuration.SettingsPropertyValueCollection collection) => throw new NotSupportedException();
        public override int DeleteInactiveProfiles(System.Web.Profile.ProfileAuthenticationOption option, DateTime since) => throw new NotSupportedException();
        public override int GetNumberOfInactiveProfiles(System.Web.Profile.ProfileAuthenticationOption option, DateTime since) => throw new NotSupportedException();
        public override System.Web.Profile.ProfileInfoCollection GetAllProfiles(System.Web.Profile.ProfileAuthenticationOption option, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override System.Web.Profile.ProfileInfoCollection GetAllInactiveProfiles(System.Web.Profile.ProfileAuthenticationOption option, DateTime since, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override System.Web.Profile.ProfileInfoCollection FindProfilesByUserName(System.Web.Profile.ProfileAuthenticationOption option, string name, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
        public override System.Web.Profile.ProfileInfoCollection FindInactiveProfilesByUserName(System.Web.Profile.ProfileAuthenticationOption option, string name, DateTime since, int pageIndex, int pageSize, out int totalRecords) => throw new NotSupportedException();
    }

    /// <summary>SQL on the commerce database (CoreConfiguration's AppDatabase) for the providers and the security context.</summary>
    internal static class AccountStore
    {
        public static DataParameter Parameter(string name, object value)
        {
            return new DataParameter(name, value, value is int ? DataParameterType.Int : DataParameterType.NVarChar);
        }

        public static DataTable Query(string sql, params DataParameter[] parameters)
        {
            return DataService.LoadTable(Command(sql, parameters));
        }

        public static int Execute(string sql, params DataParameter[] parameters)
        {
            return DataService.ExecuteNonExec(Command(sql, parameters));
        }

        /// <summary>Reads and removes a provider attribute.</summary>
        public static string Take(NameValueCollection config, string name, string defaultValue)
        {
            string value = config[name];
            config.Remove(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public static void CheckNoneLeft(NameValueCollection config, string providerName)
        {
            if (config.Count > 0) throw new ProviderException("Unrecognized attribute '" + config.GetKey(0) + "' of provider " + providerName + ".");
        }

        private static DataCommand Command(string sql, DataParameter[] parameters)
        {
            var command = new DataCommand
            {
                ConnectionString = CoreConfiguration.Instance.Connection.AppDatabase,
                CommandType = CommandType.Text,
                CommandText = sql,
                Parameters = new DataParameters()
            };
            command.Parameters.AddRange(parameters);
            return command;
        }
    }
}
