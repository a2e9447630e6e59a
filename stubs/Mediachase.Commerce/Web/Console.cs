// Stand-in for the commerce host library (Mediachase.Web.*): admin console base control and interfaces, plus the imported UI/utility namespaces.
using System.Collections;
using System.Web.UI;

namespace Mediachase.Web.Console.BaseClasses
{
    /// <summary>Base of admin console user controls.</summary>
    public class CoreBaseUserControl : UserControl
    {
    }
}

namespace Mediachase.Web.Console.Interfaces
{
    public interface IAdminContextControl
    {
        void LoadContext(IDictionary context);
    }

    public interface IAdminTabControl
    {
        void SaveChanges(IDictionary context);
    }

    /// <summary>Marks a control whose parameters are edited dynamically.</summary>
    public interface IDynamicParamControl
    {
    }

    /// <summary>Configuration control of a payment/shipping gateway.</summary>
    public interface IGatewayControl
    {
        void LoadObject(object dto);
        void SaveChanges(object dto);
        string ValidationGroup { get; set; }
    }
}

namespace Mediachase.Web.UI.Web
{
    /// <summary>Placeholder: the project imports this namespace without using a type from it.</summary>
    public static class UiWebNamespace
    {
    }
}

namespace Mediachase.Web.Util
{
    /// <summary>Placeholder: the project imports this namespace without using a type from it.</summary>
    public static class UtilNamespace
    {
    }
}
