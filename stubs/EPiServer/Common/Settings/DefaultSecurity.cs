// Stand-in for the community host library (EPiServer.Common.Settings): access to the signed-in community user.
using System;
using System.Web.Security;
using EPiServer.Common.Security;
using Mediachase.Commerce.Security;

namespace EPiServer.Common.Settings
{
    public static class DefaultSecurity
    {
        /// <summary>The signed-in community user, or null for an anonymous visitor.</summary>
        public static IUser CurrentUser
        {
            get
            {
                var context = System.Web.HttpContext.Current;
                if (context == null || context.User == null || !context.User.Identity.IsAuthenticated)
                {
                    return null;
                }
                return GetUserByUserName(context.User.Identity.Name);
            }
        }

        /// <summary>The community user of the member with this user name, or null (also when the membership provider
        /// is not the commerce one).</summary>
        public static IUser GetUserByUserName(string userName)
        {
            if (string.IsNullOrEmpty(userName)) return null;
            var user = Membership.GetUser(userName, false) as CommerceMembershipUser;
            return user == null ? null : new MembershipCommunityUser(user);
        }
    }
}
