/*
 * Runs a storefront checkout against the current shopping cart: it prices shipping options for an
 * address, records billing and shipping choices, supports splitting the cart across several
 * delivery addresses, totals the cart, and finally turns it into a purchase order and sends
 * confirmation emails. Each step reads and writes the cart held by the injected CartHelper and
 * persists it with AcceptChanges, so callers move through shipping options, address submission,
 * the cost or payment-step summary, and then PlaceOrder. Billing and shipping addresses are kept
 * on the cart under fixed names, and those names are remembered in cookies so later steps can find
 * them. When several delivery addresses are used, the shipping packages are kept in session state
 * and PlaceOrderInternal reads them to decide how the order is saved. Most failures come back as a
 * CheckoutResult with IsSuccess false and a translated message rather than as an exception.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Web;

using EPiServer.Business.Commerce;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using EPiServer.Configuration;

using log4net;

using Mediachase.Commerce;
using Mediachase.Commerce.Catalog;
using Mediachase.Commerce.Catalog.Managers;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Engine.Template;
using Mediachase.Commerce.Marketing;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Exceptions;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Security;
using Mediachase.Commerce.Shared;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.BaseControls;
using Mediachase.Commerce.Website.Helpers;
using PromotionHelper = EPiServer.Business.WineStore.Helpers.PromotionHelper;
using Mediachase.Data.Provider;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Controller implemented to provide all required functionalities for checkout.
    /// </summary>
    public class CheckoutController
    {
        /// <summary>
        /// Cookie that remembers the cart name of the shipping OrderAddress between requests;
        /// SaveOrderAddress reads and writes it.
        /// </summary>
        private const string _shippingAddressCookieKey = "CheckoutWizard-ShippingAddressId";
        /// <summary>
        /// Cookie that remembers the cart name of the billing OrderAddress; both SaveOrderAddress
        /// and GetBillingAddress use it to locate the billing entry.
        /// </summary>
        private const string _billingAddressCookieKey = "CheckoutWizard-BillingAddressId";
        /// <summary>
        /// Name given to every billing OrderAddress stored on the cart; PlaceOrder counts addresses
        /// with this name to decide whether a billing address exists.
        /// </summary>
        private const string _billingAddressKey = "Billing Address";
        /// <summary>
        /// Name given to the single-delivery shipping OrderAddress; multi-address deliveries use
        /// names starting with "Shipping_" instead.
        /// </summary>
        private const string _shippingAddressKey = "Shipping Address";
        /// <summary>
        /// Holds the cart that every method reads and changes; all state in this controller flows
        /// through it.
        /// </summary>
        private CartHelper _cartHelper;
        /// <summary>
        /// Loaded lazily inside PlaceOrder and then read by CheckPaymentMethodIsOptional, so that
        /// method depends on PlaceOrder having filled it first.
        /// </summary>
        private PaymentMethodDto _paymentMethodDto;
        private ILanguageManager _languageManager;
        private PromotionHelper _promotionHelper;

        /// <summary>
        /// Reads the authentication flag of the current HTTP request, so this controller needs a
        /// live HttpContext.
        /// </summary>
        private static bool IsAuthenticated
        {
            get
            {
                return HttpContext.Current.Request.IsAuthenticated;
            }
        }

        /// <summary>
        /// The logger
        /// </summary>
        private readonly ILog Logger = LogManager.GetLogger(typeof(CheckoutController));

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckoutController"/> class.
        /// </summary>
        public CheckoutController()
            : this(new DefaultLanguageManager(), new PromotionHelper(), new CartHelper(Cart.DefaultName))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckoutController"/> class.
        /// </summary>
        /// <param name="languageManager">The language manager.</param>
        /// <param name="promotionHelper">The promotion helper.</param>
        /// <param name="cartHelper">The cart helper.</param>
        public CheckoutController(ILanguageManager languageManager, PromotionHelper promotionHelper, CartHelper cartHelper)
        {
            // All three collaborators are stored as given, which lets tests pass replacements
            // instead of the defaults built by the parameterless constructor.
            _languageManager = languageManager;
            _cartHelper = cartHelper;
            _promotionHelper = promotionHelper;
        }

        /// <summary>
        /// Gets the shipping options.
        /// </summary>
        /// <param name="addressId">The address id.</param>
        /// <returns>The CheckoutResult instance contains delivery options</returns>
        public CheckoutResult GetShippingOptions(Guid addressId)
        {
            // Starts as a failure so every early return reports IsSuccess false without further
            // setup.
            CheckoutResult deliveryOptionsResult = new CheckoutResult { IsSuccess = false };

            CustomerContact currentContact = CustomerContext.Current.CurrentContact;
            // Without a signed-in customer contact there are no saved addresses to search, so the
            // method stops here.
            if (currentContact == null)
            {
                return deliveryOptionsResult;
            }

            // Picks the contact's saved address whose key equals addressId; with no match this
            // yields null.
            CustomerAddress address = (from a in currentContact.ContactAddresses
                                       where a.PrimaryKeyId == addressId
                                       select a).FirstOrDefault();

            // Wraps the customer address in an Address and hands it to the overload that does the
            // actual rate lookup.
            return GetShippingOptions(new Address(address));
        }

        /// <summary>
        /// Gets the shipping options.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>The CheckoutResult instance contains delivery options</returns>
        public CheckoutResult GetShippingOptionsForNewAddress(Address address)
        {
            // A null address ends the call with a plain failure and no validation details.
            if (address == null)
            {
                return new CheckoutResult { IsSuccess = false };
            }

            // Validation results are captured once and returned on both the failure and the
            // success path so the form can show field messages either way.
            var validateAddressResults = address.ValidationResults;
            if (!address.IsValid)
            {
                return new CheckoutResult { IsSuccess = false, ValidateAddressResults = validateAddressResults };
            }

            // The overload below also stores the address on the cart, so a valid new address is
            // saved before rates are fetched.
            var result = GetShippingOptions(address);
            result.ValidateAddressResults = validateAddressResults;
            return result;
        }

        /// <summary>
        /// Gets the shipping options.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>The CheckoutResult instance contains delivery options</returns>
        public CheckoutResult GetShippingOptions(Address address)
        {
            // Failure result returned as is when no address was given.
            CheckoutResult deliveryOptionsResult = new CheckoutResult { IsSuccess = false };

            if (address == null)
            {
                return deliveryOptionsResult;
            }

            // Storing the address first matters: GetShippingRates only prices shipments whose
            // ShippingAddressId equals this address's name, which UpdateShippingAddress sets on
            // the first shipment.
            var orderAddress = this.UpdateShippingAddress(address);

            // Methods whose country or region lists contain this address's country or state are
            // dropped before any gateway is asked for a rate.
            var shippingRows = GetUnrestrictedShippingMethodRows(orderAddress);
            var rates = this.GetShippingRates(orderAddress, shippingRows);

            // Options are sorted by price ascending; for example rates of 12 and 5 come out as 5
            // then 12.
            var shippingDeliveryOptions = rates.OrderBy(item => item.Price).Select(item => new DeliveryOption
            {
                Id = item.Id,
                Name = item.Name,
                Cost = CurrencyFormatter.FormatCurrency(item.Price, item.CurrencyCode),
                CostAmount = item.Price,
                IsSelected = false,
            }).ToList();

            // The cheapest option, now at position zero, is preselected; with no rates the list is
            // empty and nothing is selected.
            if (shippingDeliveryOptions.Count > 0)
            {
                shippingDeliveryOptions[0].IsSelected = true;
            }

            deliveryOptionsResult.DeliveryOptions = shippingDeliveryOptions;
            // Success is reported even when the list is empty, so callers must check the option
            // count themselves.
            deliveryOptionsResult.IsSuccess = true;

            return deliveryOptionsResult;
        }

        /// <summary>
        /// Submits the address form.
        /// </summary>
        /// <param name="useAsDeliveryAddress">The checkbox value of Use As Delivery Address</param>
        /// <param name="selectedShippingMethodId">The selected shipping method id.</param>
        /// <param name="billingAddress">The billing address.</param>
        /// <param name="billingAddressId">The billing address id.</param>
        /// <returns>The CheckoutResult instance</returns>
        public CheckoutResult SubmitAddressForm(bool useAsDeliveryAddress, System.Guid selectedShippingMethodId, Address billingAddress, Guid billingAddressId)
        {
            CheckoutResult checkoutResult = new CheckoutResult { IsSuccess = false };

            // The cart must already hold at least one order address, which GetShippingOptions
            // creates; otherwise the billing step has nothing to copy from.
            if (_cartHelper.Cart.OrderAddresses.Count == 0)
            {
                checkoutResult.Message = this._languageManager.Translate("/WineStore/Checkout/PaymentStep/Errors/NoAddressFound");

                return checkoutResult;
            }
            // Billing is set before the shipping method; each helper fills checkoutResult on
            // failure and the method returns it unchanged.
            if (!this.SetBillingAddress(useAsDeliveryAddress, billingAddress, billingAddressId, ref checkoutResult))
            {
                return checkoutResult;
            }
            if (!this.SetShippingMethod(selectedShippingMethodId, ref checkoutResult))
            {
                return checkoutResult;
            }

            // Changes are persisted only after both the billing address and shipping method
            // succeed.
            _cartHelper.Cart.AcceptChanges();

            checkoutResult.IsSuccess = true;
            return checkoutResult;
        }

        /// <summary>
        /// Sets the billing address and update the result.
        /// </summary>
        /// <param name="useAsDeliveryAddress">The checkbox value of Use As Delivery Address</param>
        /// <param name="billingAddress">The billing address.</param>
        /// <param name="billingAddressId">The billing address id.</param>
        /// <param name="result">The checkout result to update.</param>
        /// <returns>The result of billing address setting.</returns>
        private bool SetBillingAddress(bool useAsDeliveryAddress, Address billingAddress, Guid billingAddressId, ref CheckoutResult result)
        {
            // Filled by exactly one of the three branches below and then saved under the billing
            // name.
            OrderAddress orderAddress = null;

            // When the delivery address is not reused, the billing address comes from the form for
            // anonymous users or from the saved address book for signed-in users.
            if (!useAsDeliveryAddress)
            {
                // Anonymous users cannot pick a saved address, so the billing address must arrive
                // filled in on the form.
                if (!IsAuthenticated)
                {
                    if (billingAddress == null)
                    {
                        result.Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/Errors/InputBillingAddressIsEmpty");
                        result.ErrorInBillingAddress = true;
                        return false;
                    }

                    // Validation details are returned even when the address is invalid so the form
                    // can mark the bad fields.
                    result.ValidateAddressResults = billingAddress.ValidationResults;
                    if (!billingAddress.IsValid)
                    {
                        result.ErrorInBillingAddress = true;
                        return false;
                    }

                    orderAddress = billingAddress.ToOrderAddress();
                }
                else
                {
                    // Signed-in users choose a saved address by id; Guid.Empty means none was
                    // chosen.
                    if (billingAddressId.Equals(Guid.Empty))
                    {
                        result.Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/Errors/BillingAddressIsMandatory");
                        result.ErrorInBillingAddress = true;
                        return false;
                    }

                    CustomerContact currentContact = CustomerContext.Current.CurrentContact;
                    if (currentContact == null)
                    {
                        result.Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/Errors/NoAddressFound");
                        result.ErrorInBillingAddress = true;
                        return false;
                    }

                    // The id must belong to one of the current contact's own saved addresses; an
                    // id from anywhere else yields no match and a failure.
                    CustomerAddress billingCustomerAddress = currentContact.ContactAddresses.Where(address => address.PrimaryKeyId == billingAddressId).FirstOrDefault();
                    if (billingCustomerAddress == null)
                    {
                        result.Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/Errors/NoAddressFound");
                        result.ErrorInBillingAddress = true;
                        return false;
                    }

                    orderAddress = new Address(billingCustomerAddress).ToOrderAddress();
                }
            }
            else
            {
                // Reusing the delivery address needs at least one address already on the cart to
                // copy.
                if (_cartHelper.Cart.OrderAddresses == null || _cartHelper.Cart.OrderAddresses.Count < 1)
                {
                    result.Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/Errors/NoAddressFound");
                    result.ErrorInBillingAddress = true;
                    return false;
                }

                // Any earlier billing entry is taken off the cart before the delivery address is
                // cloned and saved under the billing name.
                OrderAddress billingAddressInCache = _cartHelper.FindAddressByName(_billingAddressKey);
                if (billingAddressInCache != null)
                {
                    _cartHelper.Cart.OrderAddresses.Remove(billingAddressInCache);
                }

                // The first cart address is taken as the delivery address and cloned, so the
                // shipping entry itself is left in place.
                orderAddress = OrderAddressHelper.Clone(_cartHelper.Cart, _cartHelper.Cart.OrderAddresses[0]);
            }

            // SaveOrderAddress always names a billing entry "Billing Address", so the order form's
            // BillingAddressId ends up holding that name.
            _cartHelper.OrderForm.BillingAddressId = SaveOrderAddress(orderAddress, true).Name;
            return true;
        }

        /// <summary>
        /// Sets the shipping method and update the result.
        /// </summary>
        /// <param name="selectedShippingMethodId">The selected shipping method id.</param>
        /// <param name="result">The checkout to update.</param>
        /// <returns>The result of shipping method setting.</returns>
        private bool SetShippingMethod(Guid selectedShippingMethodId, ref CheckoutResult result)
        {
            // Shipping methods are loaded for the site's current language, and the chosen id must
            // exist among them.
            var methods = Mediachase.Commerce.Orders.Managers.ShippingManager.GetShippingMethods(SiteContext.Current.LanguageName);
            var shippingMethodRow = methods.ShippingMethod.FindByShippingMethodId(selectedShippingMethodId);

            if (shippingMethodRow == null)
            {
                result.Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/ShippingMethodNotFound");
                return false;
            }

            // The chosen method is written onto every shipment of every order form, so a
            // single-delivery checkout uses one method throughout.
            foreach (OrderForm orderFormsItem in _cartHelper.Cart.OrderForms)
            {
                foreach (Shipment shipment in orderFormsItem.Shipments)
                {
                    shipment.ShippingMethodName = shippingMethodRow.Name;
                    shipment.ShippingMethodId = shippingMethodRow.ShippingMethodId;
                }
            }

            return true;
        }

        /// <summary>
        /// Submits the company form.
        /// </summary>
        /// <param name="isMultipleShipment">The checkbox value of Send to multiple address</param>
        /// <param name="selectedShippingMethodId">The selected shipping method id.</param>
        /// <param name="multipleDeliveryInfo">The multiple delivery info.</param>
        /// <param name="useAsDeliveryAddress">The checkbox value of Use As Delivery Address</param>
        /// <param name="billingAddress">The billing address.</param>
        /// <param name="billingAddressId">The billing address id.</param>
        /// <returns>The CheckoutResult instance</returns>
        public CheckoutResult SubmitCompanyAddressForm(bool isMultipleShipment, Guid selectedShippingMethodId, DeliveryInfo[] multipleDeliveryInfo, bool useAsDeliveryAddress, Address billingAddress, Guid billingAddressId)
        {
            // Starts as a failure; every early return below hands back this object with a message
            // or error flag set.
            CheckoutResult result = new CheckoutResult { IsSuccess = false };
            CheckoutResult validateResult;

            // For multiple deliveries the split is validated here and applied only after billing
            // succeeds; for a single delivery the one shipping method is set directly.
            if (isMultipleShipment)
            {
                Dictionary<string, decimal> productsQuantity = new Dictionary<string, decimal>();
                // Builds catalog entry id to quantity from the cart; Dictionary.Add throws if two
                // line items share the same catalog entry id.
                _cartHelper.LineItems.ToList().ForEach(i => productsQuantity.Add(i.CatalogEntryId, i.Quantity));

                validateResult = ValidateMultipleDeliveryInfo(multipleDeliveryInfo, productsQuantity);
                if (!validateResult.IsSuccess)
                {
                    result.Message = validateResult.Message;
                    result.ErrorInMultipleShipment = true;
                    return result;
                }

            }
            else
            {
                if (!this.SetShippingMethod(selectedShippingMethodId, ref result))
                {
                    return result;
                }
            }

            // This check runs regardless of authentication, so any buyer not reusing the delivery
            // address must send a non-empty billing address id.
            if (!useAsDeliveryAddress && billingAddressId.Equals(Guid.Empty))
            {
                result.Message = _languageManager.Translate("/WineStore/Checkout/AddressStep/Errors/BillingAddressIsMandatory");
                result.ErrorInBillingAddress = true;
                return result;
            }

            if (!this.SetBillingAddress(useAsDeliveryAddress, billingAddress, billingAddressId, ref result))
            {
                return result;
            }

            // Applying the split last means a billing failure leaves the cart unsplit.
            if (isMultipleShipment)
            {
                this.UpdateCart(multipleDeliveryInfo);
            }
            else
            {
                // Clearing the session entry makes PlaceOrderInternal save the cart as a single
                // purchase order instead of splitting it by packages.
                HttpContext.Current.Session["ShippingPackage"] = null;
            }

            _cartHelper.Cart.AcceptChanges();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// Updates the cart.
        /// </summary>
        /// <param name="multipleDeliveryInfo">The multiple delivery information.</param>
        private void UpdateCart(DeliveryInfo[] multipleDeliveryInfo)
        {
            // Coupon codes are applied before the cart is split.
            this._promotionHelper.ApplyCouponCode();

            var shippingPackages = new ShippingPackage().GetShippingPackages(multipleDeliveryInfo);

            // The cart is split into shipments according to the packages built from the delivery
            // info.
            var multipleShippingController = new MultipleShippingController(_cartHelper.Cart);
            multipleShippingController.SplitCart(shippingPackages);

            // PlaceOrderInternal reads this session entry later; its presence selects the
            // multi-shipment way of saving the order.
            HttpContext.Current.Session["ShippingPackage"] = shippingPackages;

            // Earlier per-package shipping addresses, recognised by the "Shipping_" prefix, are
            // deleted so only the new packages' addresses remain.
            foreach (var item in _cartHelper.Cart.OrderAddresses)
            {
                if (item.Name.StartsWith("Shipping_", StringComparison.OrdinalIgnoreCase))
                {
                    item.Delete();
                }
            }

            // Each package adds one order address named from its AddressId, the name its shipment
            // refers to, with the address data looked up by AddressController.
            foreach (var shippingPackage in shippingPackages)
            {
                AddressController addressController = new AddressController();
                var address = addressController.GetAddress(shippingPackage.AddressId);
                var shippingOrderAddress = address.ToOrderAddress();
                shippingOrderAddress.Name = ExtensionMethods.GetShippingAddressName(shippingPackage.AddressId);
                _cartHelper.Cart.OrderAddresses.Add(shippingOrderAddress);
            }
        }

        /// <summary>
        /// Validates the multiple delivery information.
        /// </summary>
        /// <param name="info">The multiple delivery information.</param>
        /// <param name="cartProductsQuantity">The cart's products quantity.</param>
        /// <returns>validate result</returns>
        public CheckoutResult ValidateMultipleDeliveryInfo(DeliveryInfo[] info, Dictionary<string, decimal> cartProductsQuantity)
        {
            // Null inputs are programming errors and throw, unlike the validation failures below
            // which are returned as messages.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (cartProductsQuantity == null)
            {
                throw new ArgumentNullException("cartProductsQuantity");
            }

            CheckoutResult result = new CheckoutResult { IsSuccess = false };

            // check if every product in cart is shipped
            var deliveryInfoProducts = info.GroupBy(i => i.ProductId).Select(g => new
            {
                ProductId = g.Key,
                Quantity = g.Sum(i => i.Quantity)
            });

            // The number of distinct products sent must equal the number of distinct products in
            // the cart, so a product left out of every delivery fails here.
            if (cartProductsQuantity.Keys.Count != deliveryInfoProducts.Count())
            {
                result.Message = string.Format(
                    CultureInfo.CurrentUICulture,
                    _languageManager.Translate("/WineStore/Checkout/AddressStep/Errors/InvalidNumberOfItem"),
                    deliveryInfoProducts.Count(),
                    cartProductsQuantity.Keys.Count);
                return result;
            }

            //check product quantity
            foreach (var shippingProduct in deliveryInfoProducts)
            {
                // With equal counts, a delivery product not found in the cart means a cart product
                // is missing, and the message names it.
                if (!cartProductsQuantity.Keys.Contains(shippingProduct.ProductId))
                {
                    result.Message = string.Format(
                        CultureInfo.CurrentUICulture,
                        _languageManager.Translate("/WineStore/Checkout/AddressStep/Errors/ProductNotFoundInCart"),
                        this.GetProductDisplayName(shippingProduct.ProductId));
                    return result;
                }
                else
                {
                    var oldQuantity = cartProductsQuantity[shippingProduct.ProductId];
                    var quantity = shippingProduct.Quantity;
                    // The summed delivery quantity must equal the cart quantity exactly; a cart
                    // holding 3 of A with 1 and 1 delivered fails with 2 against 3.
                    if (oldQuantity != quantity)
                    {
                        // Quantities are cast to int only for the message text; the comparison
                        // above uses the decimal values.
                        result.Message = string.Format(
                            CultureInfo.CurrentUICulture,
                            _languageManager.Translate("/WineStore/Checkout/AddressStep/Errors/InvalidQuantity"),
                            this.GetProductDisplayName(shippingProduct.ProductId),
                            (int)quantity,
                            (int)oldQuantity);
                        return result;
                    }
                }
            }

            //check if address is empty
            if (info.Any(i => Guid.Empty.Equals(i.AddressId)))
            {
                result.Message = _languageManager.Translate("/WineStore/Checkout/AddressStep/Errors/ShippingAddressIsMandatory");
                return result;
            }

            result.IsSuccess = true;

            return result;
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <param name="catalogEntryId">The catalog entry id.</param>
        /// <returns>The display name</returns>
        protected virtual string GetProductDisplayName(string catalogEntryId)
        {
            // Matches the cart line item by exact, case-sensitive catalog entry id; null is
            // returned when no line item matches.
            LineItem item = _cartHelper.LineItems.FirstOrDefault(i => i.CatalogEntryId.Equals(catalogEntryId, StringComparison.Ordinal));

            if (item == null)
            {
                return null;
            }

            // Display name is limited to 100 characters.
            return item.GetDisplayNameOfCurrentLanguage(100);
        }

        /// <summary>
        /// Resets the shipping address.
        /// </summary>
        /// <returns>reset result</returns>
        public CheckoutResult ResetShippingAddress()
        {
            // Merges the split shipments back together; the result always reports success.
            var multipleShippingController = new MultipleShippingController(_cartHelper.Cart);
            multipleShippingController.MergeShipment();
            return new CheckoutResult { IsSuccess = true };
        }

        /// <summary>
        /// Updates the shipping address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>The OrderAddress instance</returns>
        private OrderAddress UpdateShippingAddress(Address address)
        {
            // The address is stored on the cart under the shipping name, reusing and overwriting
            // an earlier shipping entry when the cookie points to one.
            OrderAddress shippingAddress = this.SaveOrderAddress(address, false);

            // Only the first shipment of the first order form is pointed at the new address, and
            // that only when such a shipment exists.
            if (_cartHelper.Cart.OrderForms.Count > 0 && _cartHelper.Cart.OrderForms[0].Shipments.Count > 0)
            {
                Shipment shipment = _cartHelper.Cart.OrderForms[0].Shipments[0];
                // Clearing the method forces a fresh shipping choice, since rates were priced for
                // the old address.
                shipment.ShippingMethodId = Guid.Empty;
                shipment.ShippingAddressId = shippingAddress.Name;
            }

            _cartHelper.Cart.AcceptChanges();
            return shippingAddress;
        }

        /// <summary>
        /// Saves the order's address.
        /// </summary>
        /// <param name="customerAddress">The address.</param>
        /// <param name="isBillingAddress">If set to <c>true</c> the address is billing address.</param>
        /// <returns>The order address</returns>
        private OrderAddress SaveOrderAddress(Address customerAddress, bool isBillingAddress)
        {
            // Converts the form address and then uses the OrderAddress overload for naming, cookie
            // handling and merging.
            OrderAddress resultAddress = customerAddress.ToOrderAddress();
            return this.SaveOrderAddress(resultAddress, isBillingAddress);
        }

        /// <summary>
        /// Saves the address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="isBillingAddress">if set to <c>true</c> is billing address.</param>
        /// <returns>The order address.</returns>
        private OrderAddress SaveOrderAddress(OrderAddress address, bool isBillingAddress)
        {
            // The name is forced to the billing or shipping constant, so the cookie below always
            // ends up holding one of those two names.
            address.Name = isBillingAddress ? _billingAddressKey : _shippingAddressKey;

            // The cookie tells which cart entry was saved last time; when it is absent no existing
            // entry is looked up.
            string addressNameInCookie = isBillingAddress ? CookieHelper.Get(_billingAddressCookieKey) : CookieHelper.Get(_shippingAddressCookieKey);
            OrderAddress existingAddress = addressNameInCookie != null ? _cartHelper.FindAddressByName(addressNameInCookie) : null;

            // With no earlier entry the address is added to the cart and its name written to the
            // matching cookie for later requests.
            if (existingAddress == null)
            {
                _cartHelper.Cart.OrderAddresses.Add(address);

                if (isBillingAddress)
                {
                    CookieHelper.Set(_billingAddressCookieKey, address.Name);
                }
                else
                {
                    CookieHelper.Set(_shippingAddressCookieKey, address.Name);
                }

                return address;
            }
            else
            {
                // An existing entry is updated in place by copying every meta field from the new
                // address, keeping its own ids and name so references to it stay valid.
                foreach (var field in existingAddress.MetaClass.MetaFields)
                {
                    if (!field.Name.Equals("OrderGroupAddressId", StringComparison.OrdinalIgnoreCase)
                        && !field.Name.Equals("OrderGroupId", StringComparison.OrdinalIgnoreCase)
                        && !field.Name.Equals("Name", StringComparison.OrdinalIgnoreCase))
                    {
                        existingAddress[field.Name] = address[field.Name];
                    }
                }

                // The existing cart entry is returned, not the passed-in address, which is not
                // added to the cart on this path.
                return existingAddress;
            }
        }

        /// <summary>
        /// Gets the unrestricted shipping method rows.
        /// </summary>
        /// <param name="shippingAddress">The shipping address.</param>
        /// <returns>The list of shipping methods</returns>
        private static List<ShippingMethodDto.ShippingMethodRow> GetUnrestrictedShippingMethodRows(OrderAddress shippingAddress)
        {
            // -1 means not found; the filters below run only for ids zero or above.
            int countryId = -1;
            int stateProvinceId = -1;

            // Resolves the address's country code to a country id.
            var countryDto = CountryManager.GetCountry(shippingAddress.CountryCode, true);
            if (countryDto.Country != null && countryDto.Country.Rows.Count > 0)
            {
                countryId = countryDto.Country[0].CountryId;
            }

            var countryDtoAll = CountryManager.GetCountries(true);
            if (countryDtoAll.StateProvince != null && countryDtoAll.StateProvince.Count > 0)
            {
                foreach (var stateRow in countryDtoAll.StateProvince)
                {
                    // A state matches on either the address's State or its RegionCode; the first
                    // match wins.
                    if (stateRow.Name == shippingAddress.State || stateRow.Name == shippingAddress.RegionCode)
                    {
                        stateProvinceId = stateRow.StateProvinceId;
                        break;
                    }
                }
            }

            ShippingMethodDto shippingOptions = Mediachase.Commerce.Orders.Managers.ShippingManager.GetShippingMethods(SiteContext.Current.LanguageName);

            var shippingMethodRows = new List<ShippingMethodDto.ShippingMethodRow>();

            foreach (var shippingRow in shippingOptions.ShippingMethod.Rows)
            {
                bool restricted = false;

                // A method counts as restricted when its country list contains the address's
                // country.
                if (countryId >= 0)
                {
                    var countries = ((ShippingMethodDto.ShippingMethodRow)shippingRow).GetShippingCountryRows();

                    if (countries != null)
                    {
                        foreach (var countryRow in countries)
                        {
                            if (countryRow.CountryId == countryId)
                            {
                                restricted = true;
                                break;
                            }
                        }
                    }
                }

                // A method is also restricted when its region list contains the address's state,
                // even if the country did not match.
                if (stateProvinceId >= 0)
                {
                    var states = ((ShippingMethodDto.ShippingMethodRow)shippingRow).GetShippingRegionRows();

                    if (states != null)
                    {
                        foreach (var stateRow in states)
                        {
                            if (stateProvinceId == stateRow.StateProvinceId)
                            {
                                restricted = true;
                                break;
                            }
                        }
                    }
                }

                // Only methods that matched neither list are returned, in the order the shipping
                // manager supplied them.
                if (!restricted)
                {
                    shippingMethodRows.Add((ShippingMethodDto.ShippingMethodRow)shippingRow);
                }
            }

            return shippingMethodRows;
        }

        /// <summary>
        /// Gets the shipping rates.
        /// </summary>
        /// <param name="shippingAddress">The shipping address.</param>
        /// <param name="shippingRows">The shipping rows.</param>
        /// <returns>ILIst shipping rates</returns>
        private IList<ShippingRate> GetShippingRates(OrderAddress shippingAddress, List<ShippingMethodDto.ShippingMethodRow> shippingRows)
        {
            List<ShippingRate> rates = new List<ShippingRate>();

            foreach (ShippingMethodDto.ShippingMethodRow shippingRow in shippingRows)
            {
                // Each method's gateway is created from the class name stored on its shipping
                // option; a name that does not resolve to a type stops the whole lookup with an
                // exception.
                Type t = Type.GetType(shippingRow.ShippingOptionRow.ClassName);

                if (t == null)
                {
                    throw new TypeInitializationException(shippingRow.ShippingOptionRow.ClassName, null);
                }

                string message = string.Empty;

                // The gateway type must implement IShippingGateway, otherwise this cast throws.
                var gateway = (IShippingGateway)Activator.CreateInstance(t);

                // One rate is taken per matching shipment, so several shipments sharing this
                // address would add several rates for the same method.
                foreach (OrderForm form in _cartHelper.Cart.OrderForms)
                {
                    foreach (Shipment shipment in form.Shipments)
                    {
                        if (shipment.ShippingAddressId == shippingAddress.Name)
                        {
                            rates.Add(gateway.GetRate(shippingRow.ShippingMethodId, shipment, ref message));
                        }
                    }
                }
            }
            return rates;
        }

        /// <summary>
        /// Gets the payment cost.
        /// </summary>
        /// <returns>The payment cost</returns>
        public CheckoutResult GetPaymentCost()
        {
            // Coupons are applied before pricing so the discount below reflects them.
            _promotionHelper.ApplyCouponCode();

            // An empty cart returns failure with a message and no cost.
            if (_cartHelper.IsEmpty)
            {
                return new CheckoutResult { IsSuccess = false, PaymentCost = null, Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/CartIsEmpty") };
            }

            // The cart-prepare workflow runs before the totals below are read from the cart.
            OrderGroupWorkflowManager.RunWorkflow(_cartHelper.Cart, OrderGroupWorkflowManager.CartPrepareWorkflowName);

            // Totals come from the properties below; for example subtotal 50, discounts 10 and
            // shipping plus handling 10 give a total of 50.
            PaymentCost paymentCost = new PaymentCost
            {
                ShippingCost = this.ShippingPrice,
                ShippingCostString = CurrencyFormatter.FormatCurrency(this.ShippingPrice, SiteContext.Current.CurrencyCode),
                SubtotalCost = this.SubTotalPrice,
                SubtotalCostString = CurrencyFormatter.FormatCurrency(this.SubTotalPrice, SiteContext.Current.CurrencyCode),
                DiscountAmount = this.OrderDiscount,
                DiscountAmountString = CurrencyFormatter.FormatCurrency(this.OrderDiscount, SiteContext.Current.CurrencyCode),
                TotalCost = this.TotalPrice,
                TotalCostString = CurrencyFormatter.FormatCurrency(this.TotalPrice, SiteContext.Current.CurrencyCode)
            };

            // The computed shipping cost is written back to both the cart and its order form, and
            // both are persisted.
            _cartHelper.Cart.ShippingTotal = paymentCost.ShippingCost;
            _cartHelper.OrderForm.ShippingTotal = paymentCost.ShippingCost;
            _cartHelper.Cart.AcceptChanges();
            _cartHelper.OrderForm.AcceptChanges();

            return new CheckoutResult { IsSuccess = true, PaymentCost = paymentCost };
        }

        /// <summary>
        /// Gets the sub total price.
        /// </summary>
        /// <value>The sub total price.</value>
        private decimal SubTotalPrice
        {
            get
            {
                // Uses list price times quantity; discounts are subtracted separately in
                // TotalPrice.
                return _cartHelper.LineItems.Sum(item => item.ListPrice * item.Quantity);
            }
        }

        /// <summary>
        /// Gets the order discount.
        /// </summary>
        /// <value>The order discount.</value>
        private decimal OrderDiscount
        {
            get
            {
                // Sum of every line item's discount plus the order form's own discount.
                return _cartHelper.LineItems.Sum(item => GetItemDiscount(item)) + _cartHelper.OrderForm.DiscountAmount;
            }
        }

        /// <summary>
        /// Gets the shipping price.
        /// </summary>
        /// <value>The shipping price.</value>
        private decimal ShippingPrice
        {
            get
            {
                // Reads the first order form only; with no order form this indexer fails, so
                // callers check for an empty cart first.
                var orderForm = _cartHelper.Cart.OrderForms[0];
                // Handling is counted as part of shipping; for example 8 shipping and 2 handling
                // give 10.
                return orderForm.ShippingTotal + orderForm.HandlingTotal;
            }
        }

        /// <summary>
        /// Gets the total price.
        /// </summary>
        /// <value>The total price.</value>
        private decimal TotalPrice
        {
            get
            {
                // Subtotal minus discounts plus shipping; tax is not part of this total.
                return this.SubTotalPrice - this.OrderDiscount + this.ShippingPrice;
            }
        }

        /// <summary>
        /// Gets the item discount.
        /// </summary>
        /// <param name="currentLineItem">The current line item.</param>
        /// <returns>The discount amount</returns>
        private static decimal GetItemDiscount(LineItem currentLineItem)
        {
            // A null line item contributes no discount.
            if (currentLineItem == null)
            {
                return 0;
            }

            return currentLineItem.LineItemDiscountAmount;
        }

        /// <summary>
        /// Gets the payment step information.
        /// </summary>
        /// <param name="languageCode">The language code.</param>
        /// <returns>The result contains payment step information</returns>
        public CompanyCheckoutPaymentResult GetPaymentStepInformation(string languageCode)
        {
            CompanyCheckoutPaymentResult result = new CompanyCheckoutPaymentResult { IsSuccess = false };
            // With no order form there is nothing to summarise, so failure is returned.
            if (_cartHelper.Cart.OrderForms.Count == 0)
            {
                return result;
            }

            // More than one shipment on the first order form means the cart has been split across
            // addresses.
            bool multiShipment = CheckMultiShipment();

            _promotionHelper.ApplyCouponCode();
            // The prepare workflow runs only for a single shipment, so a split cart keeps the
            // figures it already holds.
            if (!multiShipment)
            {
                OrderGroupWorkflowManager.RunWorkflow(_cartHelper.Cart, OrderGroupWorkflowManager.CartPrepareWorkflowName);
            }

            var paymentStepShipments = new List<CompanyCheckoutShipment>();
            // Only the first order form is summarised.
            var form = _cartHelper.Cart.OrderForms.ToArray().FirstOrDefault();
            CompanyCheckoutItemResult paymentStepItemResult = new CompanyCheckoutItemResult();

            OrderFormController formController = new OrderFormController(form);
            // Shipments are numbered from 1 in the order they appear on the form.
            int shipmentLabelIndex = 1;

            foreach(Shipment shipment in form.Shipments)
            {
                var shipmentLineItem = Shipment.GetShipmentLineItems(shipment);
                List<CompanyCheckoutLineItem> paymentStepLineItems = new List<CompanyCheckoutLineItem>();

                foreach (var item in shipmentLineItem)
                {
                    var lineItem = new CompanyCheckoutLineItem(item, shipment, multiShipment);
                    paymentStepLineItems.Add(lineItem); 
                }

                var orderAddresses = _cartHelper.Cart.OrderAddresses.ToArray();
                // The shipment's ShippingAddressId holds an order address name, so the address is
                // found by exact name; when none matches the address fields stay empty.
                var shippingAddress = orderAddresses.FirstOrDefault(c => c.Name.Equals(shipment.ShippingAddressId));

                var paymentStepShipment = new CompanyCheckoutShipment();

                paymentStepShipment.LineItems = paymentStepLineItems.ToArray();
                // Per-shipment subtotal, shipping cost and tax are each formatted in the site
                // currency.
                paymentStepShipment.SubtotalCost = CurrencyFormatter.FormatCurrency(formController.GetShipmentSubtotal(shipment), SiteContext.Current.CurrencyCode);
                paymentStepShipment.ShippingCost = GetShippingCostForShipment(shipment, languageCode);

                paymentStepShipment.ShipmentTax = CurrencyFormatter.FormatCurrency(formController.CalculateTaxes(shipment), SiteContext.Current.CurrencyCode);

                if (shippingAddress != null)
                {
                    // Line1 is shown, with Line2 used when Line1 is empty.
                    paymentStepShipment.ShippingAddressContent = !string.IsNullOrEmpty(shippingAddress.Line1) ? shippingAddress.Line1 : shippingAddress.Line2;
                    paymentStepShipment.ShippingAddressTitle = string.Format(CultureInfo.InvariantCulture, "{0} {1}", shippingAddress.FirstName, shippingAddress.LastName);
                    paymentStepShipment.Zip = shippingAddress.PostalCode;
                    // A missing country name is filled in from the country table by
                    // case-insensitive code, or set to empty when the code is unknown.
                    if (string.IsNullOrEmpty(shippingAddress.CountryName))
                    {
                        var countryRow = CountryManager.GetCountries().Country.FirstOrDefault(c => c.Code.Equals(shippingAddress.CountryCode, StringComparison.OrdinalIgnoreCase));
                        shippingAddress.CountryName = countryRow == null ? string.Empty : countryRow.Name;
                    }

                    paymentStepShipment.CountryName = shippingAddress.CountryName;
                }

                paymentStepShipment.ShippingMethodName = shipment.GetDisplayName();
                paymentStepShipment.Index = shipmentLabelIndex++;
                paymentStepShipments.Add(paymentStepShipment);
            }

            paymentStepItemResult.Items = paymentStepShipments.ToArray();
            // Order discount and total come from the whole form, not from summing the shipments.
            paymentStepItemResult.OrderDiscount = CurrencyFormatter.FormatCurrency(formController.OrderFormTotalDiscount, SiteContext.Current.CurrencyCode);
            paymentStepItemResult.TotalToPay = CurrencyFormatter.FormatCurrency(form.Total, SiteContext.Current.CurrencyCode);

            result.Result = paymentStepItemResult;
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// Checks if mulitple shipment is used
        /// </summary>
        /// <returns>true if multi shipment otherwise false</returns>
        private bool CheckMultiShipment()
        {
            // No order form means no split.
            if (_cartHelper.Cart.OrderForms.Count == 0)
            {
                return false;
            }

            // Only the first order form is examined; a split shows as more than one shipment
            // there.
            if (_cartHelper.Cart.OrderForms.ToArray().FirstOrDefault().Shipments.Count > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the shipping cost for shipment.
        /// </summary>
        /// <param name="shipment">The shipment.</param>
        /// <param name="languageCode">The language code.</param>
        /// <returns>shipping cost for shipment</returns>
        protected static string GetShippingCostForShipment(Shipment shipment, string languageCode)
        {
            // Looks up the shipment's method in the given language and asks its gateway for the
            // shipment's rate.
            var shippingMethods = Mediachase.Commerce.Orders.Managers.ShippingManager.GetShippingMethods(languageCode);
            var shippingMethod = shippingMethods.ShippingMethod.Where(c => c.ShippingMethodId.Equals(shipment.ShippingMethodId)).FirstOrDefault();

            // As in GetShippingRates, a gateway class name that does not resolve to a type throws.
            Type t = Type.GetType(shippingMethod.ShippingOptionRow.ClassName);
            if (t == null)
            {
                throw new TypeInitializationException(shippingMethod.ShippingOptionRow.ClassName, null);
            }

            string message = string.Empty;
            var gateway = (IShippingGateway)Activator.CreateInstance(t);
            // The gateway's message output is not used; only the rate's price is formatted in the
            // site currency.
            return CurrencyFormatter.FormatCurrency(gateway.GetRate(shipment.ShippingMethodId, shipment, ref message).Price, SiteContext.Current.CurrencyCode);
        }

        /// <summary>
        /// Places the order.
        /// </summary>
        /// <param name="paymentOptionControls">The payment option controls.</param>
        /// <param name="paymentMethodRows">The applied payment method rows.</param>
        /// <returns>The result contains placed order</returns>
        public CheckoutResult PlaceOrder(IEnumerable<IPaymentOption> paymentOptionControls, IEnumerable<PaymentMethodDto.PaymentMethodRow> paymentMethodRows)
        {
            // Failure result with an empty order content, returned by every early exit.
            CheckoutResult result = new CheckoutResult { IsSuccess = false, OrderContent = new OrderContent() };
            var addresses = _cartHelper.Cart.OrderAddresses.ToArray();

            // A shipping address exists if any entry uses the single-delivery name or the
            // per-package "Shipping_" prefix.
            int shippingAddressCount = addresses.Count(i => i.Name.StartsWith("Shipping_", StringComparison.OrdinalIgnoreCase) || i.Name.Equals(_shippingAddressKey, StringComparison.OrdinalIgnoreCase));
            int billingAddressCount = addresses.Count(i => i.Name.Equals(_billingAddressKey, StringComparison.OrdinalIgnoreCase));

            // Both a shipping and a billing address must be on the cart before any payment work
            // starts.
            if (shippingAddressCount == 0 || billingAddressCount == 0)
            {
                result.Message = _languageManager.Translate("/WineStore/Checkout/PaymentStep/Errors/NoAddressFound");
                return result;
            }

            try
            {
                if (this._cartHelper.IsEmpty)
                {
                    result.Message = _languageManager.Translate("/WineStore/CheckOut/AddressStep/CartIsEmpty");
                    return result;
                }

                // The null checks throw inside the try, and the catch below turns them into a
                // failure message.
                if (paymentOptionControls == null)
                {
                    throw new ArgumentNullException("paymentOptionControls");
                }

                if (paymentMethodRows == null)
                {
                    throw new ArgumentNullException("paymentMethodRows");
                }

                // Existing payments are removed so a retried checkout does not keep payments from
                // an earlier attempt.
                foreach (Payment payment in this._cartHelper.OrderForm.Payments)
                {
                    payment.Delete();
                }

                decimal totalAttachPaymentsAmount = 0;

                // Payment controls and payment method rows are paired by position, so the two
                // sequences must be in the same order.
                for (int i = 0; i < paymentOptionControls.Count(); i++)
                {
                    // A control returning null from PreProcess adds no payment.
                    Payment newPayment = paymentOptionControls.ElementAt(i).PreProcess(this._cartHelper.OrderForm);

                    if (newPayment != null)
                    {
                        PaymentMethodDto.PaymentMethodRow paymentMethodRow = paymentMethodRows.ElementAt(i);
                        newPayment.PaymentMethodId = paymentMethodRow.PaymentMethodId;
                        newPayment.PaymentMethodName = paymentMethodRow.Name;

                        // Payment methods are loaded once and cached for
                        // CheckPaymentMethodIsOptional.
                        if (this._paymentMethodDto == null)
                        {
                            this._paymentMethodDto = Mediachase.Commerce.Orders.Managers.PaymentManager.GetPaymentMethods(SiteContext.Current.LanguageName);
                        }

                        bool isOptionalPayment = this.CheckPaymentMethodIsOptional(paymentMethodRow);
                        // Optional payments keep the amount the control set and are added only
                        // when above zero; their amounts build up in totalAttachPaymentsAmount.
                        if (isOptionalPayment)
                        {
                            if (newPayment.Amount > 0)
                            {
                                totalAttachPaymentsAmount += newPayment.Amount;
                                this._cartHelper.OrderForm.Payments.Add(newPayment);
                            }
                        }
                        else
                        {
                            // A required payment covers what is left after earlier optional
                            // payments; with a total of 100 and an optional payment of 30 before
                            // it, it is set to 70.
                            var paymentAmount = _cartHelper.OrderForm.Total - totalAttachPaymentsAmount;

                            // Nothing is added when optional payments already cover the whole
                            // total.
                            if (paymentAmount > 0)
                            {
                                newPayment.Amount = paymentAmount;
                                this._cartHelper.OrderForm.Payments.Add(newPayment);
                            }                        
                        }    
                    }
                }

                this._cartHelper.Cart.AcceptChanges();

                // Both the customer id and name are set on the cart before it is turned into an
                // order.
                this._cartHelper.Cart.CustomerId = SecurityContext.Current.CurrentUserId;

                // The billing address is found through the billing cookie; its names are
                // HTML-encoded into the customer name and its email receives the confirmation.
                var billAddress = GetBillingAddress();
                this._cartHelper.Cart.CustomerName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", billAddress.FirstName.ToHtmlEncoded(), billAddress.LastName.ToHtmlEncoded());

                string customerEmail = billAddress.Email;
                // The store address from app settings is used as both the sender and the admin
                // recipient of the emails.
                string storeEmail = ConfigurationManager.AppSettings["Mediachase.StoreEmail"];

                result = this.PlaceOrderInternal(paymentOptionControls, customerEmail, storeEmail);
            }
            catch (ArgumentNullException e)
            {
                result.Message = e.Message;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Checks whether the payment method is marked as optional.
        /// </summary>
        /// <param name="paymentMethodRow">The payment method row.</param>
        /// <returns>true if the payment method is optional otherwise false</returns>
        private bool CheckPaymentMethodIsOptional(PaymentMethodDto.PaymentMethodRow paymentMethodRow)
        {
            // The row given by the caller is matched to the cached payment methods by
            // SystemKeyword, ignoring case.
            foreach (PaymentMethodDto.PaymentMethodRow dtoPaymentMethodRow in this._paymentMethodDto.PaymentMethod)
            {
                if (string.Compare(paymentMethodRow.SystemKeyword, dtoPaymentMethodRow.SystemKeyword, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    PaymentMethodDto.PaymentMethodParameterRow[] parameters = dtoPaymentMethodRow.GetPaymentMethodParameterRows();

                    // Reads the "GiftCardIsOptional" parameter as a bool; with no such parameter
                    // FirstOrDefault gives false, and a value bool.Parse cannot read throws
                    // FormatException.
                    return parameters
                        .Where((PaymentMethodDto.PaymentMethodParameterRow paramRow) => paramRow.Parameter == "GiftCardIsOptional")
                        .Select((PaymentMethodDto.PaymentMethodParameterRow paramRow) => bool.Parse(paramRow.Value))
                        .FirstOrDefault();
                }
            }

            // A payment method not found in the cached list counts as required.
            return false;
        }

        /// <summary>
        /// Places the order and send notification emails to customer and store manager.
        /// </summary>
        /// <param name="paymentOptionControls">The payment option controls.</param>
        /// <param name="customerEmail">The customer email.</param>
        /// <param name="storeEmail">The store email.</param>
        /// <returns>The result contains placed order</returns>
        private CheckoutResult PlaceOrderInternal(IEnumerable<IPaymentOption> paymentOptionControls, string customerEmail, string storeEmail)
        {
            var result = new CheckoutResult { IsSuccess = false, OrderContent = new OrderContent() };
            PurchaseOrder purchaseOrder = null;

            try
            {
                // Checkout, saving the order, deleting the cart and payment post-processing share
                // one transaction, which commits only when Complete is reached.
                using (TransactionScope scope = new TransactionScope())
                {
                    // The checkout workflow runs first and is expected to authorize or capture the
                    // payments.
                    OrderGroupWorkflowManager.RunWorkflow(_cartHelper.Cart, OrderGroupWorkflowManager.CartCheckOutWorkflowName);

                    // If authorized plus captured payments fall short of the cart total, for
                    // example 90 against 100, the order is not placed.
                    if (this._cartHelper.OrderForm.AuthorizedPaymentTotal + this._cartHelper.OrderForm.CapturedPaymentTotal < _cartHelper.Cart.Total)
                    {
                        throw new PaymentException(PaymentException.ErrorType.ProviderError, string.Empty, "Failed to process payment.");
                    }

                    var shippingPackages = HttpContext.Current.Session["ShippingPackage"] as ICollection<ShippingPackage>;

                    // Session packages left by UpdateCart place one order split by package;
                    // without them the cart is saved as a single purchase order.
                    purchaseOrder = shippingPackages != null ? new MultipleShippingController(_cartHelper.Cart).PlacePurchaseOrder(shippingPackages) : _cartHelper.Cart.SaveAsPurchaseOrder();
                    purchaseOrder.SiteId = SiteContext.Current.SiteId.ToString("N");
                    if (CustomerContext.Current.CurrentContact != null)
                    {
                        CustomerContext.Current.CurrentContact.LastOrder = purchaseOrder.Created;
                    }

                    // A system note built from a resource pattern records the ordering user and
                    // the string "Public site".
                    AddNoteToPurchaseOrder("OrderNote_NewOrderPattern", purchaseOrder, SecurityContext.Current.CurrentUserName, "Public site");
                    purchaseOrder.AcceptChanges();

                    result.OrderContent.OrderNumber = purchaseOrder.TrackingNumber;
                    result.OrderContent.EmailAddress = customerEmail;
                    // The cart is deleted once the purchase order is saved, inside the same
                    // transaction.
                    _cartHelper.Cart.Delete();
                    _cartHelper.Cart.AcceptChanges();

                    string couponCookieName = SecurityContext.Current.GetCurrentUserComplexKey(MarketingContext.ContextConstants.Coupons);
                    // The current user's coupon cookie is removed so coupons do not carry over to
                    // the next cart.
                    if (!string.IsNullOrEmpty(couponCookieName))
                    {
                        CookieHelper.Remove(couponCookieName);
                    }

                    // Each payment control post-processes the first order form of the new purchase
                    // order.
                    if (paymentOptionControls.Count() > 0 && purchaseOrder.OrderForms.Count > 0)
                    {
                        foreach (IPaymentOption option in paymentOptionControls)
                        {
                            option.PostProcess(purchaseOrder.OrderForms[0]);
                        }
                    }

                    // Line item names are refreshed to the site language before the transaction
                    // commits.
                    UpdateDisplayNameWithCurrentLanguage(purchaseOrder);
                    scope.Complete();
                    result.IsSuccess = true;
                }
            }
            catch (PaymentException ex)
            {
                Logger.Debug("Exception when placing order.", ex);
                result.Message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                return result;
            }
            catch (ApplicationException exc)
            {
                Logger.Debug("Exception when placing order.", exc);
                result.Message = exc.InnerException != null ? exc.InnerException.Message : exc.Message;
                return result;
            }
            catch (Exception ex)
            {
                Logger.Debug("Exception when placing order.", ex);
                result.Message = ex.Message;
                return result;
            }

            // Reached only when no exception escaped the transaction block, because every catch
            // returns.
            if (purchaseOrder != null)
            {
                // Send emails
                this.SendMails(purchaseOrder, Settings.Instance.SiteDisplayName, storeEmail, customerEmail, storeEmail);
            }

            return result;
        }

        /// <summary>
        /// Updates the name of the display with current language.
        /// </summary>
        /// <param name="po">The purchase order.</param>
        private static void UpdateDisplayNameWithCurrentLanguage(PurchaseOrder po)
        {
            // Any null or empty level leaves the order unchanged.
            if (po != null && po.OrderForms != null && po.OrderForms.Count > 0)
            {
                foreach (OrderForm form in po.OrderForms)
                {
                    if (form.LineItems != null && form.LineItems.Count > 0)
                    {
                        foreach (LineItem item in form.LineItems)
                        {
                            // Names are limited to 100 characters.
                            item.DisplayName = GetDisplayNameOfCurrentLanguage(item, 100);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the display of current language.
        /// </summary>
        /// <param name="item">The line item.</param>
        /// <param name="maxSize">Maximum size of the item name.</param>
        /// <returns>The display name</returns>
        private static string GetDisplayNameOfCurrentLanguage(LineItem item, int maxSize)
        {
            // The UI culture is switched to the site language for the catalog lookup and restored
            // afterwards.
            var tempCultureInfo = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(SiteContext.Current.LanguageName);
            var entry = CatalogContext.Current.GetCatalogEntry(item.CatalogEntryId, new CatalogEntryResponseGroup(CatalogEntryResponseGroup.ResponseGroup.CatalogEntryFull));

            // The catalog entry's name is preferred; when the entry is missing the stored line
            // item name is used, each cut to maxSize or to 100 when maxSize is zero or less.
            var displayName = entry == null
                ? item.DisplayName.StripPreviewText(maxSize <= 0 ? 100 : maxSize)
                : StoreHelper.GetEntryDisplayName(entry).StripPreviewText(maxSize <= 0 ? 100 : maxSize);

            Thread.CurrentThread.CurrentUICulture = tempCultureInfo;
            return displayName;
        }

        /// <summary>
        /// Gets the billing address.
        /// </summary>
        /// <returns>billing address</returns>
        private OrderAddress GetBillingAddress()
        {
            // Finds the billing entry by the name stored in the billing cookie.
            return _cartHelper.FindAddressByName(CookieHelper.Get(_billingAddressCookieKey));
        }

        /// <summary>
        /// Adds the note to purchase order.
        /// </summary>
        /// <param name="noteDetailsPatternName">Name of the note details pattern.</param>
        /// <param name="purchaseOrder">The purchase order.</param>
        /// <param name="parameters">The parameters.</param>
        private static void AddNoteToPurchaseOrder(string noteDetailsPatternName, PurchaseOrder purchaseOrder, params string[] parameters)
        {
            StoreResourceManager rm = new StoreResourceManager();
            string noteDetailsPattern = rm.GetString(noteDetailsPatternName);
            // The parameters fill the resource pattern with invariant formatting before the note
            // is added as a system note for the current user.
            string noteDetails = string.Format(CultureInfo.InvariantCulture, noteDetailsPattern, parameters);
            OrderNotesManager.AddNoteToPurchaseOrder(purchaseOrder, noteDetails, OrderNoteTypes.System, SecurityContext.Current.CurrentUserId);
        }

        /// <summary>
        /// Sends the emails to site owner and customer.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <param name="storeTitle">The site title.</param>
        /// <param name="from">From addres</param>
        /// <param name="to">To address</param>
        /// <param name="adminEmailAddress">Admin email address</param>
        private void SendMails(PurchaseOrder order, string storeTitle, string from, string to, string adminEmailAddress)
        {
            // A null order throws before any mail work starts.
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // The order is passed to both email templates under the key "OrderGroup".
            var dict = new System.Collections.Generic.Dictionary<string, object>
                            {
                                { "OrderGroup", order }
                            };

            bool enableSsl;
            // A missing or unreadable "Mail.EnableSsl" setting means SSL stays off.
            if (!bool.TryParse(ConfigurationManager.AppSettings.Get("Mail.EnableSsl"), out enableSsl))
            {
                enableSsl = false;
            }

            try
            {
                MailController mailController = new MailController(enableSsl, true);
                // Customer confirmation subject formats the translated pattern with the customer
                // name and store title.
                var subject = string.Format(CultureInfo.InvariantCulture, this._languageManager.Translate("/WineStore/Checkout/ConfirmationStep/Email/OrderConfirm"), order.CustomerName, storeTitle);
                var body = TemplateService.Process("order-purchaseorder-confirm", Thread.CurrentThread.CurrentCulture, dict);

                mailController.SendMail(from, to, subject, body);

                // Store notification subject uses the tracking number and store title, with a
                // separate template.
                subject = string.Format(CultureInfo.InvariantCulture, this._languageManager.Translate("/WineStore/Checkout/ConfirmationStep/Email/OrderNotification"), order.TrackingNumber, storeTitle);
                body = TemplateService.Process("order-purchaseorder-notify", Thread.CurrentThread.CurrentCulture, dict);
                mailController.SendMail(from, adminEmailAddress, subject, body);
            }
            catch (FormatException e)
            {
                this.Logger.Debug(string.Format(CultureInfo.InvariantCulture, "Failed to send emails for order {0}. Format Exception:", order.OrderGroupId), e);
            }
            catch (SmtpException smtpException)
            {
                this.Logger.Debug(string.Format(CultureInfo.InvariantCulture, "Failed to send emails for order {0}. Smtp Exception:", order.OrderGroupId), smtpException);
            }
            catch (Exception ex)
            {
                this.Logger.Debug(string.Format(CultureInfo.InvariantCulture, "Failed to send emails for order {0}. Exception:", order.OrderGroupId), ex);
            }
        }
    }
}
