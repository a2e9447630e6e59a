/*
 * Shared names and defaults for the store: query string, workflow, association, page property and
 * configuration keys, mailing list names, paging defaults, the maximum email length, and an email
 * format pattern.
 */
using System.Text.RegularExpressions;

namespace EPiServer.Business.WineStore
{
    public static class StoreConstants
    {
        public const string ReturnUrlQueryStringKey = "ReturnUrl";
        public const string CartValidateWorkflowName = "CartValidate";

        public const string AssociationAccessories = "Accessories";
        public const string AssociationCrossSell = "CrossSell";

        public const string PropertyItemPerPage = "ItemPerPage";

        public const string DefaultImageConfigKey = "WSProductDefaultImage";

        /// <summary>
        /// Items per page when the page property is not set. The smaller value applies to short
        /// lists.
        /// </summary>
        public const int DefaultItemPerPage = 4;

        public const int DefaultItemPerPageSmallList = 3;

        public const int EmailMaxLength = 255;

        public const string SupportedAssetFileExtension = "SupportedAssetFileExtension";

        public const string NewsletterListName = "Newsletter";

        public const string ThirdPartyEmailListName = "ThirdPartyEmail";

        public const string HumanVerificationKey = "captcha";

        public const string ShippingPackageKey = "ShippingPackage";

        public const string FirstAdvertiseProperty = "FirstAdvertise";

        public const string SecondAdvertiseProperty = "SecondAdvertise";

        public const string ThirdAdvertiseProperty = "ThirdAdvertise";

        public const string ShoppingBasketProperty = "ShoppingBasketPage";

        public const string OrderIdQueryString = "OrderId";

        public const string AntiForgery = "AntiForgery";

        public const string ShippingAddressPrefix = "Shipping_";

        /// <summary>
        /// Each read builds a new compiled Regex instance.
        /// </summary>
        public static Regex EmailValidationRegex
        {
            get
            {
                // Requires letters, digits, underscore, hyphen or dot before the @ and in the
                // domain, then a final dot followed by at least two letters or digits. A
                // one-character last part fails.
                return new Regex(@"^([A-Za-z0-9_\-\.])+\@([A-Za-z0-9_\-\.])+\.([A-Za-z0-9]{2,})$", RegexOptions.Compiled);
            }
        }

        
    }
}
