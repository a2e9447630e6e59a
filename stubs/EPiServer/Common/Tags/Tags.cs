// Stand-in for the community host library (EPiServer.Common.Tags): tags and the tags attached to entities.
using System.Collections.ObjectModel;

namespace EPiServer.Common.Tags
{
    public class Tag
    {
        public Tag()
        {
        }

        public Tag(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    /// <summary>A tag put on an entity by an author.</summary>
    public class EntityTag
    {
        public EntityTag(Tag tag, IEntity entity, IAuthor tagger)
        {
            Tag = tag;
            Entity = entity;
            Tagger = tagger;
        }

        public Tag Tag { get; private set; }
        public IAuthor Tagger { get; private set; }
        internal IEntity Entity { get; private set; }
    }

    public class EntityTagCollection : Collection<EntityTag>
    {
    }
}
