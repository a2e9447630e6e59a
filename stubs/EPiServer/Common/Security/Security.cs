// Stand-in for the community host library (EPiServer.Common.Security): community users and the user-as-author adapter.
using System;

namespace EPiServer.Common.Security
{
    public interface IUser : IEntity
    {
        string EMail { get; }
        string UserName { get; }

        /// <summary>Profile of the user as a plain object, serialised to JSON for page scripts.</summary>
        object GetUserProfile();
    }

    public class UserAuthor : IAuthor
    {
        public UserAuthor(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            User = user;
        }

        public IUser User { get; private set; }

        public string Email
        {
            get { return User.EMail; }
        }

        public int EntityID
        {
            get { return User.ID; }
        }
    }
}
