// Stand-in for the CMS host library (EPiServer.Framework.Initialization): the engine that runs initialization modules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EPiServer.Framework.Initialization
{
    public enum HostType
    {
        WebApplication
    }

    public class InitializationEngine
    {
        /// <summary>Kind of process the modules run in.</summary>
        public HostType HostType { get; set; }

        /// <summary>
        /// Creates and initializes every concrete IInitializableModule of the given assemblies, each after the
        /// modules it depends on (ModuleDependencyAttribute).
        /// </summary>
        public void Initialize(IEnumerable<Assembly> assemblies)
        {
            var types = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => typeof(IInitializableModule).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .ToList();
            var done = new HashSet<Type>();
            foreach (var type in types)
            {
                Initialize(type, types, done);
            }
        }

        private void Initialize(Type type, List<Type> types, HashSet<Type> done)
        {
            if (!done.Add(type))
            {
                return;
            }
            foreach (ModuleDependencyAttribute dependency in type.GetCustomAttributes(typeof(ModuleDependencyAttribute), true))
            {
                if (types.Contains(dependency.Dependency))
                {
                    Initialize(dependency.Dependency, types, done);
                }
            }
            ((IInitializableModule)Activator.CreateInstance(type)).Initialize(this);
        }
    }
}
