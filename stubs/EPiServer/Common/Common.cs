// Stand-in for the community host library (EPiServer.Common): entities, references to them, authors and the handler events.
using System;

namespace EPiServer.Common
{
    /// <summary>Status of a community entity. Pending and PendingApproval name the same state, as do Approved and Active.</summary>
    [Flags]
    public enum EntityStatus
    {
        Approved = 1,
        Active = Approved,
        Pending = 2,
        PendingApproval = Pending
    }

    public interface IEntity
    {
        int ID { get; }
        Guid UniqueID { get; }
    }

    public abstract class EntityBase : IEntity
    {
        public int ID { get; set; }
        public Guid UniqueID { get; set; }
    }

    /// <summary>Reference from one entity (e.g. a comment) to the entity it concerns.</summary>
    public class EntityReference
    {
        private readonly IEntity _entity;

        public EntityReference(IEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            _entity = entity;
        }

        public int ID
        {
            get { return _entity.ID; }
        }

        public IEntity GetEntity()
        {
            return _entity;
        }
    }

    public interface IAuthor
    {
        string Email { get; }
        int EntityID { get; }
    }

    public class EPiServerCommonEventArgs : EventArgs
    {
        public EPiServerCommonEventArgs(object obj)
        {
            Object = obj;
        }

        public object Object { get; private set; }
    }

    public delegate void EPiServerCommonEventHandler(string sender, EPiServerCommonEventArgs e);
}
