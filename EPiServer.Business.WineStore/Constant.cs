/*
 * Shared enums plus WineStoreSettings, a class stored through the EPiServer Dynamic Data Store
 * that holds three configuration flags. None of the enums gives explicit values, so their members
 * are numbered from zero in the order they are declared.
 */
namespace EPiServer.Business.WineStore
{
    using System.Web;
    using System.Web.Script.Serialization;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Data.Dynamic;

    public enum AssetGroup
    {
        SmallAssetGroup,
        MediumAssetGroup,
        ExternalResourceAssetGroup
    }

    public enum EncodeType
    {
        Html,
        JavaScript
    }

    public enum ServiceMessage
    {
        NewsletterInvalidEmail,
        NewsletterInvalidSecureCode,
        NewsletterOtherCase
    }

    /// <summary>
    /// Remapping lets the stored data follow the class when properties are added or removed.
    /// </summary>
    [EPiServerDataStoreAttribute(AutomaticallyRemapStore = true)]
    public class WineStoreSettings
    {
        public bool IsOrganizationViewConfigured { get; set; }


        public bool IsGiftCardViewConfigured { get; set; }

        public bool IsCommercePageTypesConfigured { get; set; }
    }
}
