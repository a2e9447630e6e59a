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
        public static SecurityContext Current
        {
            get { throw new NotImplementedException(); }
        }

        public MembershipUser CurrentUser
        {
            get { throw new NotImplementedException(); }
        }

        public Guid CurrentUserId
        {
            get { throw new NotImplementedException(); }
        }

        public string CurrentUserName
        {
            get { throw new NotImplementedException(); }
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
