// Stand-in for the CMS host library (EPiServer.Framework): initialization modules and their dependencies.
using System;
using EPiServer.Framework.Initialization;

namespace EPiServer.Framework
{
    public interface IInitializableModule
    {
        void Initialize(InitializationEngine context);

        void Uninitialize(InitializationEngine context);

        void Preload(string[] parameters);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(Type dependency)
        {
            Dependency = dependency;
        }

        /// <summary>The module that must be initialized first.</summary>
        public Type Dependency { get; private set; }
    }
}
