// Stand-in for the CMS host library (EPiServer.DataAbstraction): page types.
using System;

namespace EPiServer.DataAbstraction
{
    public class PageType
    {
        public int ID { get; set; }

        /// <summary>The page type with that name.</summary>
        public static PageType Load(string name)
        {
            throw new NotImplementedException();
        }
    }
}
