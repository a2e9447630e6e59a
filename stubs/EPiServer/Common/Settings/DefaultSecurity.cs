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
            get { throw new NotImplementedException(); }
        }

        /// <summary>The community user with this user name, or null.</summary>
        public static IUser GetUserByUserName(string userName)
        {
            throw new NotImplementedException();
        }
    }
}
