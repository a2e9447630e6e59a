// Stand-in for the commerce host library (Mediachase.Commerce.Assets, .Storage, .Engine, .Engine.Template, .Manager.Apps_Code.Order): asset entities, meta class cache, context controls, templates and back-office order helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Orders;
using Mediachase.MetaDataPlus;
using Mediachase.MetaDataPlus.Configurator;

namespace Mediachase.Commerce.Assets
{
    /// <summary>A file or folder in the asset library.</summary>
    public class FolderElementEntity : EntityObject
    {
        public string Name { get => GetValue<string>("Name"); set => this["Name"] = value; }

        /// <summary>The application-relative URL of the file (starting with "/").</summary>
        public string GetUrl()
        {
            return GetValue<string>("Url");
        }
    }
}

namespace Mediachase.Commerce.Storage
{
    public static class MetaHelper
    {
        /// <summary>The meta class with this id (the catalog's data is held in memory); null if unknown.</summary>
        public static MetaClass LoadMetaClassCached(MetaDataContext context, int metaClassId)
        {
            return MetaClass.Load(context, metaClassId);
        }
    }
}

namespace Mediachase.Commerce.Engine
{
    /// <summary>A user control that takes its context (e.g. "Code") from a dictionary.</summary>
    public interface IContextUserControl
    {
        void LoadContext(IDictionary context);
    }
}

namespace Mediachase.Commerce.Engine.Template
{
    public static class TemplateService
    {
        /// <summary>
        /// Renders the named template (e.g. an e-mail body): the text of App_Data/MailTemplates/{name}.html, where each
        /// {{Key.Property...}} or {{Key.Property:format}} is that context value's property, formatted in the culture (empty
        /// when null). An unknown key or property throws FormatException.
        /// </summary>
        public static string Process(string templateName, CultureInfo culture, Dictionary<string, object> context)
        {
            var text = System.IO.File.ReadAllText(HostState.MapPath("App_Data/MailTemplates/" + templateName + ".html"));
            return System.Text.RegularExpressions.Regex.Replace(text, @"\{\{([\w.]+)(?::([^}]*))?\}\}", match =>
            {
                var path = match.Groups[1].Value.Split('.');
                object value;
                if (context == null || !context.TryGetValue(path[0], out value)) throw new FormatException("No value '" + path[0] + "' for the template " + templateName + ".");
                for (int i = 1; i < path.Length && value != null; i++)
                {
                    var property = value.GetType().GetProperty(path[i]);
                    if (property == null) throw new FormatException("No property '" + match.Groups[1].Value + "' for the template " + templateName + ".");
                    value = property.GetValue(value, null);
                }
                var formattable = value as IFormattable;
                return formattable != null && match.Groups[2].Success ? formattable.ToString(match.Groups[2].Value, culture) : Convert.ToString(value, culture);
            });
        }
    }
}

namespace Mediachase.Commerce.Manager.Apps_Code.Order
{
    /// <summary>Edit mode of purchase orders: the user editing an order is kept on it until it leaves edit mode.</summary>
    public static class OrderHelper
    {
        /// <summary>Puts the order into edit mode for the user; fails when another user has it in edit mode.</summary>
        public static void SwitchPurchaseOrderToEditMode(PurchaseOrder purchaseOrder, Guid userId)
        {
            if (purchaseOrder == null) throw new ArgumentNullException("purchaseOrder");
            if (purchaseOrder.EditedBy.HasValue && purchaseOrder.EditedBy.Value != userId)
            {
                throw new InvalidOperationException("The purchase order " + purchaseOrder.TrackingNumber + " is being edited by another user.");
            }
            purchaseOrder.EditedBy = userId;
        }

        /// <summary>Takes the stored order with this id out of edit mode (nothing when there is none).</summary>
        public static void ExitPurchaseOrderFromEditMode(int orderGroupId)
        {
            var purchaseOrder = OrderContext.Current.GetPurchaseOrderById(orderGroupId);
            if (purchaseOrder != null) purchaseOrder.EditedBy = null;
        }
    }
}
