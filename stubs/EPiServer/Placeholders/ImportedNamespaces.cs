// Stand-in for the CMS and mail host libraries: namespaces the store imports without using a type from them.
namespace EPiServer.Security
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace EPiServer.ServiceLocation
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace EPiServer.Framework.Localization
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace EPiServer.Personalization
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace EPiServer.Editor
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace EPiServer.Filters
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace EPiServer.Data
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace EPiServer.Mail.Core.Sources
{
    internal static class NamespacePlaceholder
    {
    }
}
