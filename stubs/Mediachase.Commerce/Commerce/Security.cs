// Stand-in for the commerce host library (Mediachase.Commerce.Security): the security context and role info.
using System;
using System.Web.Profile;
using System.Web.Security;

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

        /// <summary>The member's key; an anonymous visitor gets one key for the session.</summary>
        public Guid CurrentUserId
        {
            get
            {
                var user = CurrentUser;
                if (user != null) return (Guid)user.ProviderUserKey;
                var anonymousId = HostState.Get<Guid>("SecurityContext.AnonymousId");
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

        public ProfileBase CurrentUserProfile
        {
            get { throw new NotImplementedException(); }
        }

        public void AssignUserToGlobalRole(MembershipUser user, string roleName)
        {
            throw new NotImplementedException();
        }

        public RoleInfo[] GetAllRegisteredRoles()
        {
            throw new NotImplementedException();
        }

        public RoleInfo[] ListAllUserRoleAssignments(MembershipUser user)
        {
            throw new NotImplementedException();
        }

        /// <summary>A key made of the current user's identity and the given name (e.g. a coupon cookie key).</summary>
        public string GetCurrentUserComplexKey(string key)
        {
            throw new NotImplementedException();
        }
    }
}
