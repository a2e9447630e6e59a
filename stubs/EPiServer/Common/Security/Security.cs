// Stand-in for the community host library (EPiServer.Common.Security): community users and the user-as-author adapter.
using System;

namespace EPiServer.Common.Security
{
    public interface IUser : IEntity
    {
        string EMail { get; }
        string UserName { get; }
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

    /// <summary>The community user of a member of the commerce membership provider: ID is the member's number,
    /// UniqueID its provider key.</summary>
    internal sealed class MembershipCommunityUser : IUser
    {
        private readonly Mediachase.Commerce.Security.CommerceMembershipUser _user;

        public MembershipCommunityUser(Mediachase.Commerce.Security.CommerceMembershipUser user)
        {
            _user = user;
        }

        public int ID
        {
            get { return _user.UserId; }
        }

        public Guid UniqueID
        {
            get { return (Guid)_user.ProviderUserKey; }
        }

        public string EMail
        {
            get { return _user.Email; }
        }

        public string UserName
        {
            get { return _user.UserName; }
        }
    }
}
