// Stand-in for the commerce host library (Mediachase.Commerce, .Customization): the framework context and the imported customization namespace.
using System;

namespace Mediachase.Commerce
{
    /// <summary>Framework-wide context; CurrentDateTime is the current time in UTC.</summary>
    public class FrameworkContext
    {
        public static FrameworkContext Current { get; } = new FrameworkContext();

        public DateTime CurrentDateTime => DateTime.UtcNow;
    }
}

namespace Mediachase.Commerce.Customization
{
    /// <summary>Placeholder: the project imports this namespace without using a type from it.</summary>
    public static class CustomizationNamespace
    {
    }
}
