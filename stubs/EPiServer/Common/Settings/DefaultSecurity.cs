// Stand-in for the community host library (EPiServer.Common.Settings): access to the signed-in community user.
using System;
using EPiServer.Common.Security;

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

        /// <summary>The community user with this user name, or null.</summary>
        public static IUser GetUserByUserName(string userName)
        {
            throw new NotImplementedException();
        }
    }
}
