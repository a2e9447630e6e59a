/*
 * Checks and assigns user roles in two places, the ASP.NET role provider and the commerce security
 * context, and answers questions about a named user or the current user. AssignRolesToUser adds a
 * user to the everyone and registered roles in each system, but only where that role already
 * exists. The admin and owner checks read the current user from DefaultSecurity on every call.
 */
using System;
using System.Web.Security;
using EPiServer.Business.Commerce.Extensions;
using EPiServer.Common.Security;
using EPiServer.Common.Settings;
using Mediachase.Commerce.Core;
using Mediachase.Commerce.Security;
using System.Linq;

namespace EPiServer.Business.WineStore.Helpers
{
    public class RoleHelper
    {
        private const string ExpertRoleName = "Expert";
        private const string EveryoneRole = "Everyone";
        private const string RegisteredRole = "Registered";

        public virtual bool RoleExistsInAspNetRoles(string roleName)
        {
            // Compared case-insensitively, unlike RoleExistsInCommerceSystem, which requires an
            // exact match.
            return Roles.GetAllRoles().Any(role => role.Equals(roleName, StringComparison.OrdinalIgnoreCase));
        }

        public virtual bool RoleExistsInCommerceSystem(string roleName)
        {
            return SecurityContext.Current.GetAllRegisteredRoles().Any(x => x.RoleName == roleName);
        }

        /// <summary>
        /// A null user is ignored, and a role that does not exist is skipped rather than created.
        /// </summary>
        public virtual void AssignRolesToUser(MembershipUser user)
        {
            if (user == null) return;

            if (RoleExistsInAspNetRoles(EveryoneRole))
            {
                Roles.AddUserToRole(user.UserName, EveryoneRole);
            }
            if (RoleExistsInAspNetRoles(RegisteredRole))
            {
                Roles.AddUserToRole(user.UserName, RegisteredRole);
            }

            // The commerce roles come from AppRoles and are checked separately from the ASP.NET
            // role names above.
            if (RoleExistsInCommerceSystem(AppRoles.EveryoneRole))
            {
                SecurityContext.Current.AssignUserToGlobalRole(user, AppRoles.EveryoneRole);
            }
            if (RoleExistsInCommerceSystem(AppRoles.RegisteredRole))
            {
                SecurityContext.Current.AssignUserToGlobalRole(user, AppRoles.RegisteredRole);
            }
        }

        /// <summary>
        /// Returns false for an empty name or an unknown membership user; the Expert role name is
        /// matched case-insensitively.
        /// </summary>
        public virtual bool IsCommerceExpert(string userName)
        {
            if (string.IsNullOrEmpty(userName)) return false;

            var user = Membership.GetUser(userName);
            if (user != null)
            {
                return SecurityContext.Current.ListAllUserRoleAssignments(user).Any(r => r.RoleName.Equals(ExpertRoleName, StringComparison.OrdinalIgnoreCase));
            }
            return false;
        }

        /// <summary>
        /// Returns false when there is no current user and true for an admin; anyone else gets true
        /// only when their ID equals authorId, so user 7 passes for author 7.
        /// </summary>
        public virtual bool IsAdminOrOwner(int authorId)
        {
            if (!CurrentUserValidation())
            {
                return false;
            }

            if (!DefaultSecurity.CurrentUser.IsAdmin())
            {
                return DefaultSecurity.CurrentUser.ID.Equals(authorId);
            }
            return true;
        }

        public virtual bool CurrentUserValidation()
        {
            return DefaultSecurity.CurrentUser != null;
        }

        public virtual bool IsAdmin()
        {
            if (!CurrentUserValidation())
            {
                return false;
            }
            return DefaultSecurity.CurrentUser.IsAdmin();
        }

        public virtual IUser CurrentUser
        {
            get
            {
                return DefaultSecurity.CurrentUser;
            }
        }
    }
}
