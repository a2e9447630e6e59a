// Stand-in for the commerce host library (Mediachase.Commerce.Security): the security context and role info.
using System;
using System.Data;
using System.Linq;
using System.Web.Profile;
using System.Web.Security;
using Mediachase.Commerce.Customers.Profile;
using Mediachase.Data.Provider;

namespace Mediachase.Commerce.Security
{
    public class RoleInfo
    {
        public string RoleName { get; set; }
    }

    public class SecurityContext
    {
        private static readonly SecurityContext _current = new SecurityContext();

        public static SecurityContext Current
        {
            get { return _current; }
        }

        /// <summary>The signed-in member, or null for an anonymous visitor.</summary>
        public MembershipUser CurrentUser
        {
            get { return string.IsNullOrEmpty(CurrentUserName) ? null : Membership.GetUser(CurrentUserName); }
        }

        /// <summary>The member's key; an anonymous visitor's is the ASP.NET anonymous ID (one key for the session without it).</summary>
        public Guid CurrentUserId
        {
            get
            {
                var user = CurrentUser;
                if (user != null) return (Guid)user.ProviderUserKey;
                Guid anonymousId;
                var context = System.Web.HttpContext.Current;
                if (context != null && Guid.TryParse(context.Request.AnonymousID, out anonymousId)) return anonymousId;
                anonymousId = HostState.Get<Guid>("SecurityContext.AnonymousId");
                if (anonymousId == Guid.Empty)
                {
                    anonymousId = Guid.NewGuid();
                    HostState.Set("SecurityContext.AnonymousId", anonymousId);
                }
                return anonymousId;
            }
        }

        /// <summary>The signed-in member's name, or null.</summary>
        public string CurrentUserName
        {
            get
            {
                var context = System.Web.HttpContext.Current;
                return context != null && context.User != null && context.User.Identity.IsAuthenticated ? context.User.Identity.Name : null;
            }
        }

        /// <summary>The signed-in member's customer profile (State from the CustomerProfile table), or null when
        /// anonymous or when no profile is stored for the member.</summary>
        public ProfileBase CurrentUserProfile
        {
            get
            {
                var user = CurrentUser;
                if (user == null) return null;
                var table = AccountStore.Query("SELECT State FROM CustomerProfile WHERE UserKey = @UserKey", AccountStore.Parameter("UserKey", user.ProviderUserKey));
                return table.Rows.Count == 0 ? null : new CustomerProfileWrapper { State = (int)table.Rows[0]["State"] };
            }
        }

        /// <summary>Gives the member a commerce global role (kept apart from the ASP.NET roles); the role must be registered.</summary>
        public void AssignUserToGlobalRole(MembershipUser user, string roleName)
        {
            if (user == null) throw new ArgumentNullException("user");
            if (!GetAllRegisteredRoles().Any(r => r.RoleName == roleName)) throw new ArgumentException("No commerce role named '" + roleName + "'.", "roleName");
            AccountStore.Execute("INSERT OR IGNORE INTO CommerceRoleAssignment (UserKey, RoleName) VALUES (@UserKey, @RoleName)",
                AccountStore.Parameter("UserKey", user.ProviderUserKey), AccountStore.Parameter("RoleName", roleName));
        }

        /// <summary>The registered commerce global roles.</summary>
        public RoleInfo[] GetAllRegisteredRoles()
        {
            return LoadRoles("SELECT RoleName FROM CommerceRole ORDER BY RoleName");
        }

        /// <summary>The commerce global roles the member has.</summary>
        public RoleInfo[] ListAllUserRoleAssignments(MembershipUser user)
        {
            if (user == null) throw new ArgumentNullException("user");
            return LoadRoles("SELECT RoleName FROM CommerceRoleAssignment WHERE UserKey = @UserKey ORDER BY RoleName", AccountStore.Parameter("UserKey", user.ProviderUserKey));
        }

        /// <summary>A key made of the given name and the current user's key (the member's, or the anonymous visitor's).</summary>
        public string GetCurrentUserComplexKey(string key)
        {
            return key + "_" + CurrentUserId.ToString("N");
        }

        private static RoleInfo[] LoadRoles(string sql, params DataParameter[] parameters)
        {
            return AccountStore.Query(sql, parameters).Rows.Cast<DataRow>().Select(r => new RoleInfo { RoleName = (string)r["RoleName"] }).ToArray();
        }
    }
}
