/*
 * Tests the checkout path through CheckoutController and CheckoutService: delivery options and
 * addresses, then payment costs, then placing the order. Payment goes through the gift card and
 * credit-on-account gateways and the manager controls that configure them. Member, AtPaymentStep
 * and PlaceOrder build each case in order: a signed-in buyer, a cart taken through the address
 * step, then payment plugins loaded by system keyword and passed to PlaceOrder. The gift card
 * GC-1001 is shared, so tests set its balance with GiftCard before they pay. Expected totals come
 * from catalogue prices: W-001 19.50, W-002 42.00, W-004 25.00, with 10% off W-001 and W-002.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Business.WineStore.Services;
using Mediachase.BusinessFoundation.Data;
using Mediachase.BusinessFoundation.Data.Business;
using Mediachase.Commerce.Customers;
using Mediachase.Commerce.Orders;
using Mediachase.Commerce.Orders.Dto;
using Mediachase.Commerce.Orders.Managers;
using Mediachase.Commerce.Website;
using Mediachase.Commerce.Website.Helpers;
using Mediachase.Web.Console.Interfaces;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    /// <summary>Checkout, payment and placing the order, with the gift card and credit-on-account gateways (one class: they share the gift card).</summary>
    public class CheckoutTests
    {
        /// <summary>
        /// The payment page that the Visitor posts to in the page-level payment test.
        /// </summary>
        private const string PaymentPage = "Templates/WineStore/Pages/PaymentMethods.aspx?id=27";

        /// <summary>
        /// A typed address that passes validation. Its country or first name can be changed to make
        /// it fail.
        /// </summary>
        private static Address Typed(string country = "GBR", string firstName = "Bea")
        {
            return new Address { Title = "Home", FirstName = firstName, LastName = "Buyer", Email = "bea@example.com", PhoneNumber = "0207", CountryCode = country, PostalCode = "EC4V 3BG", Line1 = "12 Vintners Place", Town = "London" };
        }

        /// <summary>A new member, signed in for the request, with two addresses; of a new company with this balance and credit limit, if given.</summary>
        private static CustomerContact Member(RequestContext request, decimal? balance = null, decimal? limit = null)
        {
            // Each call makes a new, unique user name from a GUID, so repeated runs never collide
            // with an existing membership user.
            var user = "buyer-" + Guid.NewGuid().ToString("N") + "@example.com";
            MembershipCreateStatus status;
            var contact = CustomerContact.CreateInstance(Membership.CreateUser(user, "Buyer123!", user, null, null, true, out status));
            contact.FirstName = "Bea";
            contact.LastName = "Buyer";
            // Only when a balance is given is a company created with Amount and LimitDebtAmount.
            // The limit may stay null, and the contact becomes that company's member.
            if (balance.HasValue)
            {
                var company = new Organization { Name = "Cellars of " + user };
                company["Amount"] = balance.Value;
                company["LimitDebtAmount"] = limit;
                company.SaveChanges();
                contact.OwnerId = company.PrimaryKeyId;
            }
            // Two addresses are added in a fixed order. Tests then use ContactAddresses[0] as
            // London and ContactAddresses[1] as Leeds.
            foreach (var town in new[] { "London", "Leeds" })
            {
                contact.AddContactAddress(new CustomerAddress { Name = town, FirstName = "Bea", LastName = "Buyer", Line1 = town + " Road", City = town, PostalCode = "LS1", CountryCode = "GBR", Email = user, DaytimePhoneNumber = "0113" });
            }
            request.SignIn(user);
            // The saved contact is returned. Later steps read its address keys and its
            // PrimaryKeyId from this object.
            return contact.SaveChanges();
        }

        /// <summary>Fills the cart and takes it through the address step (delivered to and billed at a typed UK address, cheapest delivery) to the payment step's costs.</summary>
        internal static void AtPaymentStep(string code, int quantity)
        {
            new CartController().AddToCart(code, quantity);
            var options = new CheckoutController().GetShippingOptionsForNewAddress(Typed());
            // The first option is the cheapest, which is £0 in the guest test. With the flag true,
            // no billing address is passed; when the flag is false, the tests show a billing
            // address is required.
            Assert.True(new CheckoutController().SubmitAddressForm(true, options.DeliveryOptions.First().Id, null, Guid.Empty).IsSuccess);
            Assert.True(new CheckoutController().GetPaymentCost().IsSuccess);
        }

        /// <summary>Places the order as the payment page does: the optional gift card (number and code given) before the chosen method.</summary>
        internal static CheckoutResult PlaceOrder(string giftCard, string code, string method)
        {
            var methods = PaymentManager.GetPaymentMethods(SiteContext.Current.LanguageName).PaymentMethod.Cast<PaymentMethodDto.PaymentMethodRow>().ToList();
            // The gift card comes first and the chosen method after it. A null method or gift card
            // is dropped, so either one can pay alone.
            var keywords = new[] { giftCard == null ? null : "GiftCard", method }.Where(k => k != null).ToList();
            // One payment plugin control is loaded per keyword, on a new Page.
            var controls = keywords.Select(keyword => StoreHelper.LoadPaymentPlugin(new Page(), keyword)).ToList();
            // The card fields are filled on controls[0], because the gift card is always first in
            // the list when it is given.
            if (giftCard != null)
            {
                ((TextBox)controls[0].FindControl("CardNumber")).Text = giftCard;
                ((TextBox)controls[0].FindControl("CardCSC")).Text = code;
            }
            // Each keyword must match exactly one payment method by SystemKeyword. The controls
            // and the method rows are passed in the same order.
            return new CheckoutController().PlaceOrder(controls.Cast<IPaymentOption>(), keywords.Select(k => methods.Single(m => m.SystemKeyword == k)));
        }

        /// <summary>The member's order of a bottle of the product through the checkout, paid on the company's account.</summary>
        internal static CheckoutResult PlaceOrderOnAccount(string userName, string code)
        {
            using (var request = new RequestContext())
            {
                request.SignIn(userName);
                AtPaymentStep(code, 1);
                var result = PlaceOrder(null, null, "CreditOnAccount");
                Assert.True(result.IsSuccess, result.Message);
                return result;
            }
        }

        /// <summary>The gift card's balance, after setting it when a value is given.</summary>
        private static decimal GiftCard(string number, decimal? balance = null)
        {
            // All gift cards are listed and exactly one is picked by number. A missing or repeated
            // number throws.
            var card = BusinessManager.List("GiftCard", new[] { FilterElement.Empty }, new[] { SortingElement.Empty }).Single(c => (string)c["GiftCardNumber"] == number);
            if (balance.HasValue)
            {
                card["Amount"] = balance.Value;
                BusinessManager.Update(card);
            }
            // This returns the Amount from the card object just read or updated. It is not
            // reloaded from storage.
            return (decimal)card["Amount"];
        }

        private static decimal Balance(CustomerContact member)
        {
            // The balance is read from the member's company after reloading the contact, so
            // changes made during the order are seen.
            return (decimal)CustomerContext.Current.GetContactById((Guid)member.PrimaryKeyId.Value).ContactOrganization["Amount"];
        }

        private static PurchaseOrder Order(CheckoutResult result)
        {
            Assert.True(result.IsSuccess, result.Message);
            // The placed order is found among the current user's purchase orders by its tracking
            // number, which equals the order number shown to the buyer.
            return OrderContext.Current.GetPurchaseOrders(Mediachase.Commerce.Security.SecurityContext.Current.CurrentUserId).Single(o => o.TrackingNumber == result.OrderContent.OrderNumber);
        }

        [Fact]
        public void AGuestGetsDeliveryCheapestFirstGivesTheAddressesAndSeesWhatToPay()
        {
            SiteHost.Run(AGuestGetsDeliveryCheapestFirstGivesTheAddressesAndSeesWhatToPayInSite);
        }

        private static void AGuestGetsDeliveryCheapestFirstGivesTheAddressesAndSeesWhatToPayInSite()
        {
            using (var request = new RequestContext())
            {
                request.SetCookie("tokenKey", AntiForgeryHelper.Instance.GenerateTokenKey());
                new CartController().AddToCart("W-002", 2);
                var service = new CheckoutService();
                var options = service.GetShippingOptionsForAddress(Typed()).DeliveryOptions.ToList();
                // Delivery options are listed cheapest first, and the cheapest is preselected.
                Assert.Equal(new[] { 0m, 10m, 20m }, options.Select(o => o.CostAmount));
                Assert.Equal(new[] { true, false, false }, options.Select(o => o.IsSelected));

                var submitted = service.SubmitAddressForm(false, options[1].Id, Typed(firstName: "Bill"), Guid.Empty);
                Assert.True(submitted.IsSuccess, submitted.Message);
                var cost = service.GetPaymentCost().PaymentCost;
                // 2 × 42.00 = 84.00. Taking off 10% (8.40) and adding the second option's 10.00
                // shipping gives 85.60.
                Assert.Equal(new[] { 84m, 8.4m, 10m, 85.6m }, new[] { cost.SubtotalCost, cost.DiscountAmount, cost.ShippingCost, cost.TotalCost });
                // With the flag false, the typed billing address is stored in the cart under the
                // name Billing Address, separately from the delivery address.
                Assert.Equal("Bill", new CartHelper(Cart.DefaultName).FindAddressByName("Billing Address").FirstName);
            }
        }

        [Fact]
        public void TheAddressStepRefusesBadOrMissingChoicesWithItsMessagesAndHidesExcludedDelivery()
        {
            SiteHost.Run(TheAddressStepRefusesBadOrMissingChoicesWithItsMessagesAndHidesExcludedDeliveryInSite);
        }

        private static void TheAddressStepRefusesBadOrMissingChoicesWithItsMessagesAndHidesExcludedDeliveryInSite()
        {
            using (var request = new RequestContext())
            {
                // The cart is checked first: with nothing in it, the payment cost is refused
                // before any address question.
                Assert.Equal("Your cart is empty.", new CheckoutController().GetPaymentCost().Message);
                new CartController().AddToCart("W-003", 1);
                var checkout = new CheckoutController();
                Assert.Equal("Please enter a delivery address first.", checkout.SubmitAddressForm(true, Guid.Empty, null, Guid.Empty).Message);

                var bad = Typed("XXX", " ");
                // An invalid address gives no delivery options. Instead the failed field results
                // come back, in field order.
                var refused = checkout.GetShippingOptionsForNewAddress(bad);
                Assert.Null(refused.DeliveryOptions);
                Assert.Equal(new[] { "FirstName: This field is required.", "CountryCode: Please choose a valid country." },
                    refused.ValidateAddressResults.Where(r => !r.IsValid).Select(r => r.FieldName + ": " + r.Message));

                var method = checkout.GetShippingOptionsForNewAddress(Typed()).DeliveryOptions.First().Id;
                // With the flag false, an invalid billing address is reported through
                // ErrorInBillingAddress.
                Assert.True(checkout.SubmitAddressForm(false, method, bad, Guid.Empty).ErrorInBillingAddress);
                Assert.Equal("Please enter a billing address.", checkout.SubmitAddressForm(false, method, null, Guid.Empty).Message);
                // A shipping method Guid that matches no method is refused.
                Assert.Equal("The selected shipping method could not be found.", checkout.SubmitAddressForm(true, Guid.NewGuid(), null, Guid.Empty).Message);

                // A country listed on a delivery method excludes that method there.
                var methods = ShippingManager.GetShippingMethods("en-us");
                var express = methods.ShippingMethod.Cast<ShippingMethodDto.ShippingMethodRow>().Single(m => m.Name == "ExpressDelivery");
                // A country row is added to ExpressDelivery. The USA address then loses that
                // method, while the UK address keeps it.
                var excluded = methods.ShippingCountry.NewRow();
                excluded["ShippingMethodId"] = express.ShippingMethodId;
                excluded["CountryId"] = 2;
                methods.ShippingCountry.Rows.Add(excluded);
                ShippingManager.SaveShipping(methods);
                try
                {
                    Assert.DoesNotContain(express.DisplayName, checkout.GetShippingOptionsForNewAddress(Typed("USA")).DeliveryOptions.Select(o => o.Name));
                    Assert.Contains(express.DisplayName, checkout.GetShippingOptionsForNewAddress(Typed()).DeliveryOptions.Select(o => o.Name));
                }
                finally
                {
                    excluded.Delete();
                    ShippingManager.SaveShipping(methods);
                }
            }
            using (var request = new RequestContext())
            {
                var member = Member(request);
                AtPaymentStep("W-003", 1);
                var checkout = new CheckoutController();
                var method = checkout.GetShippingOptions((Guid)member.ContactAddresses[0].PrimaryKeyId.Value).DeliveryOptions.First().Id;
                // A member chooses the billing address by id. An empty id asks for a choice, and
                // an unknown id is not found.
                Assert.Equal("Please choose a billing address.", checkout.SubmitAddressForm(false, method, null, Guid.Empty).Message);
                Assert.Equal("No address was found.", checkout.SubmitAddressForm(false, method, null, Guid.NewGuid()).Message);
                // Choosing the member's Leeds address copies it into the cart's billing address.
                Assert.True(checkout.SubmitAddressForm(false, method, null, (Guid)member.ContactAddresses[1].PrimaryKeyId.Value).IsSuccess);
                Assert.Equal("Leeds", new CartHelper(Cart.DefaultName).FindAddressByName("Billing Address").City);
            }
        }

        [Fact]
        public void ACompanyBuyerSplitsTheCartIntoAShipmentPerAddressAndMethodWithItsTotals()
        {
            SiteHost.Run(ACompanyBuyerSplitsTheCartIntoAShipmentPerAddressAndMethodWithItsTotalsInSite);
        }

        private static void ACompanyBuyerSplitsTheCartIntoAShipmentPerAddressAndMethodWithItsTotalsInSite()
        {
            using (var request = new RequestContext())
            {
                var member = Member(request, 500m, 1000m);
                // Leeds is moved to the USA, where US sales tax applies.
                member.ContactAddresses[1].CountryCode = "USA";
                member.UpdateContactAddress(member.ContactAddresses[1]);
                member = member.SaveChanges();
                Guid london = (Guid)member.ContactAddresses[0].PrimaryKeyId.Value, leeds = (Guid)member.ContactAddresses[1].PrimaryKeyId.Value;
                new CartController().AddToCart("W-001", 2);
                new CartController().AddToCart("W-004", 6);
                var service = new CheckoutService();
                var methods = service.GetShippingOptionsByAddressId(london).DeliveryOptions.Select(o => o.Id).ToArray();
                // A token is set just before the service call, as the service expects one with the
                // request.
                request.SetCookie("tokenKey", AntiForgeryHelper.Instance.GenerateTokenKey());
                // W-001 is split into one bottle to London by the second option and one to Leeds
                // by the third. All 6 of W-004 also go to Leeds by the third option.
                var submitted = service.SubmitCompanyAddressForm(true, Guid.Empty, new[]
                {
                    new DeliveryInfo { ProductId = "W-001", Quantity = 1, AddressId = london, ShippingMethodId = methods[1] },
                    new DeliveryInfo { ProductId = "W-001", Quantity = 1, AddressId = leeds, ShippingMethodId = methods[2] },
                    new DeliveryInfo { ProductId = "W-004", Quantity = 6, AddressId = leeds, ShippingMethodId = methods[2] }
                }, false, null, london);
                Assert.True(submitted.IsSuccess, submitted.Message);

                var summary = service.GetPaymentStepInformation(SiteContext.Current.LanguageName).Result;
                // The lines are grouped per address and method. London has 19.50 with 10.00
                // shipping. Leeds has 19.50 + 6 × 25.00 = 169.50, with 20.00 shipping and 13.40
                // tax.
                Assert.Equal(new[] { "1 London Road First class delivery (1-2 days) £19.50 £10.00 £0.00", "2 Leeds Road Express delivery (1 day) £169.50 £20.00 £13.40" },
                    summary.Items.Select(i => string.Join(" ", i.Index, i.ShippingAddressContent, i.ShippingMethodName, i.SubtotalCost, i.ShippingCost, i.ShipmentTax)));
                // 19.50 + 169.50 + 10.00 + 20.00 = 219.00, less 3.90 (10% of the 39.00 of W-001)
                // gives 215.10. The tax is not part of this figure.
                Assert.Equal("£215.10", summary.TotalToPay);

                var order = Order(PlaceOrder(null, null, "CreditOnAccount"));
                Assert.Equal(new[] { "First class delivery (1-2 days)", "Express delivery (1 day)" }, order.OrderForms[0].Shipments.Select(s => s.ShippingMethodName));
                // The placed order keeps both shipments. Its total of 228.50 is 215.10 plus the
                // 13.40 tax.
                Assert.Equal(228.50m, order.Total);
            }
        }

        [Fact]
        public void MultipleDeliveryMustCoverTheCartExactlyAndCanBeMergedBack()
        {
            SiteHost.Run(MultipleDeliveryMustCoverTheCartExactlyAndCanBeMergedBackInSite);
        }

        private static void MultipleDeliveryMustCoverTheCartExactlyAndCanBeMergedBackInSite()
        {
            using (var request = new RequestContext())
            {
                var member = Member(request, 500m, 1000m);
                Guid london = (Guid)member.ContactAddresses[0].PrimaryKeyId.Value, leeds = (Guid)member.ContactAddresses[1].PrimaryKeyId.Value;
                new CartController().AddToCart("W-001", 2);
                new CartController().AddToCart("W-004", 6);
                var checkout = new CheckoutController();
                var method = checkout.GetShippingOptions(london).DeliveryOptions.First().Id;
                // This builds one delivery line for a product, quantity and address, always using
                // the same shipping method.
                Func<string, int, Guid, DeliveryInfo> to = (code, quantity, address) => new DeliveryInfo { ProductId = code, Quantity = quantity, AddressId = address, ShippingMethodId = method };
                // Each refusal must be flagged as a multiple-shipment error, and its message is
                // returned for comparison.
                Func<DeliveryInfo[], string> refusal = info =>
                {
                    var result = checkout.SubmitCompanyAddressForm(true, Guid.Empty, info, false, null, london);
                    Assert.True(result.ErrorInMultipleShipment);
                    return result.Message;
                };
                // The cart holds 2 products. Covering only W-001 is refused, even though the
                // bottle count for W-001 is right.
                Assert.Equal("Delivery is set for 1 product(s), but your cart holds 2.", refusal(new[] { to("W-001", 2, london) }));
                // A quantity that differs from the cart line is refused, with the product's name
                // and both counts in the message.
                Assert.Equal("Château Lamarque Haut-Médoc 2015: delivery is set for 3 item(s), but your cart holds 2.", refusal(new[] { to("W-001", 3, london), to("W-004", 6, leeds) }));
                Assert.EndsWith("is not in your cart.", refusal(new[] { to("W-001", 2, london), to("W-003", 6, leeds) }));
                // An empty address id on any line is refused.
                Assert.Equal("Please choose a delivery address for every item.", refusal(new[] { to("W-001", 2, london), to("W-004", 6, Guid.Empty) }));
                var billing = checkout.SubmitCompanyAddressForm(false, method, null, false, null, Guid.Empty);
                Assert.True(billing.ErrorInBillingAddress);
                Assert.Equal("Please choose a billing address.", billing.Message);

                Assert.True(checkout.SubmitCompanyAddressForm(true, Guid.Empty, new[] { to("W-001", 2, london), to("W-004", 6, leeds) }, false, null, london).IsSuccess);
                Assert.Equal(2, new CartHelper(Cart.DefaultName).OrderForm.Shipments.Count);
                // ResetShippingAddress merges the two shipments back into one. A single-address
                // submission can then go ahead to an order with one shipment.
                checkout.ResetShippingAddress();
                Assert.Single(new CartHelper(Cart.DefaultName).OrderForm.Shipments);
                Assert.True(checkout.SubmitCompanyAddressForm(false, method, null, false, null, leeds).IsSuccess);
                Assert.Single(Order(PlaceOrder(null, null, "CreditOnAccount")).OrderForms[0].Shipments);
            }
        }

        [Fact]
        public void AShopperPaysOnThePaymentPageAndGetsTheOrderNumberAndTheMails()
        {
            SiteHost.Run(AShopperPaysOnThePaymentPageAndGetsTheOrderNumberAndTheMailsInSite);
        }

        private static void AShopperPaysOnThePaymentPageAndGetsTheOrderNumberAndTheMailsInSite()
        {
            string user;
            using (var request = new RequestContext())
            {
                user = Member(request).Email;
                AtPaymentStep("W-002", 1);
                // The cart and the card balance are prepared in a service request. The Visitor
                // then continues as the same user, so it finds the same cart.
                GiftCard("GC-1001", 30m);
            }
            var visitor = new Visitor(user);
            visitor.Cookies["CheckoutWizard-BillingAddressId"] = "Billing Address";
            const string card = "PaymentMethodList$OptionalPaymentMethodList$OptionalPaymentOptionList$ctl01$";
            // These are the form fields of the optional gift card plugin: its checkbox, card
            // number and security code.
            var fields = new[] { card + "PaymentOptionCheckBox", "on", card + "GiftCard$CardNumber", "GC-1001", card + "GiftCard$CardCSC", "123" };
            var page = visitor.Post(PaymentPage, fields.Concat(new[] { "__EVENTTARGET", "PaymentMethodList$OptionalPaymentMethodList$UpdateRemainingCost" }).ToArray());
            // W-002 costs 42.00 less 10%, which is 37.80. A card holding 30.00 pays 30.00, leaving
            // 7.80 to pay.
            Assert.Matches(@"Paid: <span[^>]*>£30.00</span>\s+Remaining: <span[^>]*>£7.80</span>", page);

            GiftCard("GC-1001", 100m);
            // The card now holds 100, enough to pay the whole order, so placing it succeeds. The
            // order number is then read from the confirmation page.
            page = visitor.Post(PaymentPage, fields.Concat(new[] { "PaymentMethodList$SubmitButton", "Place order" }).ToArray());
            var number = Regex.Match(page, @"Order number: (PO\d+)\s+E-mail: bea@example.com").Groups[1].Value;

            // 100.00 − 37.80 leaves 62.20 on the card.
            Assert.Equal(62.20m, GiftCard("GC-1001"));
            using (var request = new RequestContext())
            {
                request.SignIn(user);
                Assert.True(new CartHelper(Cart.DefaultName).IsEmpty);
                Assert.Equal(37.80m, OrderContext.Current.GetPurchaseOrders(Mediachase.Commerce.Security.SecurityContext.Current.CurrentUserId).Single(o => o.TrackingNumber == number).Total);
            }
            // Each sent mail is a file under App_Data/Mail. Only the mails that mention this order
            // number are checked.
            var mails = Directory.GetFiles(HttpRuntime.AppDomainAppPath + "App_Data/Mail").Select(File.ReadAllText).Where(m => m.Contains(number)).ToList();
            Assert.Contains(mails, m => m.Contains("To: bea@example.com") && m.Contains("Thank you for your order"));
            Assert.Contains(mails, m => m.Contains("To: store@winestore.example") && m.Contains("Subject: New order " + number));
        }

        [Fact]
        public void AnOrderNeedsAddressesItemsAndFullPaymentAndAFailedOneChangesNothing()
        {
            SiteHost.Run(AnOrderNeedsAddressesItemsAndFullPaymentAndAFailedOneChangesNothingInSite);
        }

        private static void AnOrderNeedsAddressesItemsAndFullPaymentAndAFailedOneChangesNothingInSite()
        {
            using (new RequestContext())
            {
                // Before any address step, placing an order is refused for lack of a delivery
                // address.
                Assert.Equal("Please enter a delivery address first.", PlaceOrder("GC-1001", "123", null).Message);
                AtPaymentStep("W-002", 3);
                GiftCard("GC-1001", 50m);
                // 3 × 42.00 less 10% is 113.40, which is more than the card's 50. The payment
                // fails.
                Assert.Equal("Failed to process payment.", PlaceOrder("GC-1001", "123", null).Message);
                // After the failure, the card balance and the cart line are unchanged.
                Assert.Equal(50m, GiftCard("GC-1001"));
                var cart = new CartHelper(Cart.DefaultName);
                Assert.Equal(3m, cart.LineItems.Single().Quantity);
                cart.LineItems.Single().Delete();
                // Once the last line is deleted, an order is refused because the cart is empty.
                Assert.Equal("Your cart is empty.", PlaceOrder("GC-1001", "123", null).Message);
            }
        }

        [Fact]
        public void AGiftCardPaysUpToItsBalanceAndTheCompanyAccountTheRest()
        {
            SiteHost.Run(AGiftCardPaysUpToItsBalanceAndTheCompanyAccountTheRestInSite);
        }

        private static void AGiftCardPaysUpToItsBalanceAndTheCompanyAccountTheRestInSite()
        {
            using (var request = new RequestContext())
            {
                var member = Member(request, 500m, 1000m);
                AtPaymentStep("W-002", 1);
                GiftCard("GC-1001", 30m);
                var order = Order(PlaceOrder("GC-1001", "123", "CreditOnAccount"));
                // The card pays up to its 30.00 balance, and the account pays the remaining 7.80
                // as an OtherPayment.
                Assert.Equal(new[] { "GiftCardPayment 30.00", "OtherPayment 7.80" }, order.OrderForms[0].Payments.Select(p => p.GetType().Name + " " + p.Amount.ToString("0.00")));
                Assert.Equal(0m, GiftCard("GC-1001"));
                // 500.00 − 7.80 leaves 492.20 on the company balance.
                Assert.Equal(492.20m, Balance(member));
            }
        }

        [Fact]
        public void AGiftCardNeedsItsCodeAndDateAndIsChargedInTheDefaultCurrency()
        {
            SiteHost.Run(AGiftCardNeedsItsCodeAndDateAndIsChargedInTheDefaultCurrencyInSite);
        }

        private static void AGiftCardNeedsItsCodeAndDateAndIsChargedInTheDefaultCurrencyInSite()
        {
            using (new RequestContext())
            {
                SiteContext.Current.CurrencyCode = "USD";
                AtPaymentStep("W-003", 1);
                GiftCard("GC-1001", 100m);
                // A wrong security code fails inside PlaceOrder, and the card is left untouched.
                Assert.Equal("Failed to process payment.", PlaceOrder("GC-1001", "321", null).Message);
                // The gateway is also called directly to read its failure messages. It is loaded
                // by type name from the payment assembly.
                var gateway = (Mediachase.Commerce.Plugins.Payment.AbstractPaymentGateway)Activator.CreateInstance(Type.GetType("EPiServer.Business.WineStore.Payment.GiftCard.GiftCardPaymentGateway, EPiServer.Business.WineStore.Payment", true));
                var message = string.Empty;
                // The same message variable is passed by ref to both calls. Each failure
                // overwrites it.
                Assert.False(gateway.ProcessPayment(new GiftCardPayment { GiftCardNumber = "GC-1001", GiftCardSecurityCode = "321", Amount = 10m }, ref message));
                Assert.Equal("The gift card number or security code is not correct.", message);
                Assert.False(gateway.ProcessPayment(new GiftCardPayment { GiftCardNumber = "GC-1001", GiftCardSecurityCode = "123", Amount = 1000m }, ref message));
                Assert.Equal("The gift card's balance does not cover this payment.", message);
                Assert.Equal("This gift card has expired.", PlaceOrder("GC-1002", "456", null).Message);
                Assert.Equal(100m, GiftCard("GC-1001"));
                // The order total is 20.96 in USD. The card, however, loses 16.50, charged in the
                // default currency. The balance is rounded to two places before comparing.
                Assert.Equal(20.96m, Order(PlaceOrder("GC-1001", "123", null)).Total);
                Assert.Equal(83.50m, Math.Round(GiftCard("GC-1001"), 2));
            }
        }

        [Fact]
        public void CreditOnAccountStopsAtTheLimitAndNeedsASignedInCompanyMember()
        {
            SiteHost.Run(CreditOnAccountStopsAtTheLimitAndNeedsASignedInCompanyMemberInSite);
        }

        private static void CreditOnAccountStopsAtTheLimitAndNeedsASignedInCompanyMemberInSite()
        {
            using (var request = new RequestContext())
            {
                var member = Member(request, 0m, 113.39m);
                AtPaymentStep("W-002", 3);
                // The order costs 113.40, which is over the 113.39 limit by one penny, so it is
                // refused and the balance stays at 0.
                Assert.Equal("This order would take your company over its credit limit.", PlaceOrder(null, null, "CreditOnAccount").Message);
                Assert.Equal(0m, Balance(member));
                var company = CustomerContext.Current.GetContactById((Guid)member.PrimaryKeyId.Value).ContactOrganization;
                // Raising the limit to exactly the order's cost lets the order through, and the
                // balance falls to −113.40.
                company["LimitDebtAmount"] = 113.40m;
                company.SaveChanges();
                Order(PlaceOrder(null, null, "CreditOnAccount"));
                Assert.Equal(-113.40m, Balance(member));
            }
            using (var request = new RequestContext())
            {
                // The company's limit is left null, and the same order still goes through.
                var member = Member(request, 0m);
                AtPaymentStep("W-002", 3);
                Order(PlaceOrder(null, null, "CreditOnAccount"));
                Assert.Equal(-113.40m, Balance(member));
            }
            using (var request = new RequestContext())
            {
                // A member without a company cannot pay on account.
                Member(request);
                AtPaymentStep("W-003", 1);
                Assert.Equal("Your account is not linked to a company.", PlaceOrder(null, null, "CreditOnAccount").Message);
            }
            // A guest who is not signed in is asked to log in.
            using (new RequestContext())
            {
                AtPaymentStep("W-003", 1);
                Assert.Equal("Please log in to pay on account.", PlaceOrder(null, null, "CreditOnAccount").Message);
            }
        }

        [Fact]
        public void TheManagersConfigurationControlsKeepTheGatewayParametersOfThePaymentMethod()
        {
            SiteHost.Run(TheManagersConfigurationControlsKeepTheGatewayParametersOfThePaymentMethodInSite);
        }

        /// <summary>As the commerce manager shows a gateway's configuration: the control loaded on a page, given the payment method, the page run.</summary>
        private static Control Configure(string keyword, PaymentMethodDto dto)
        {
            // The control is placed in a form on a page, and the page is run for the current
            // request. This way the control goes through the page life cycle before its checkbox
            // is read.
            var page = new Page();
            var control = page.LoadControl("~/Templates/WineStore/Plugins/Payment/" + keyword + "/ConfigurePayment.ascx");
            ((IGatewayControl)control).LoadObject(dto);
            var form = new System.Web.UI.HtmlControls.HtmlForm();
            page.Controls.Add(form);
            form.Controls.Add(control);
            ((IHttpHandler)page).ProcessRequest(HttpContext.Current);
            return control;
        }

        private static void TheManagersConfigurationControlsKeepTheGatewayParametersOfThePaymentMethodInSite()
        {
            using (new RequestContext())
            {
                // Each entry holds a system keyword, a method parameter name and the id of the
                // checkbox that edits that parameter, separated by spaces.
                foreach (var gateway in new[] { "GiftCard GiftCardIsOptional IsOptional", "CreditOnAccount CreditOnAccountIsCompanyPaymentMethod IsCompanyPaymentMethod" }.Select(g => g.Split(' ')))
                {
                    var id = PaymentManager.GetPaymentMethods(string.Empty).PaymentMethod.Cast<PaymentMethodDto.PaymentMethodRow>().Single(m => m.SystemKeyword == gateway[0]).PaymentMethodId;
                    // This reloads the method and returns the stored parameter, or null when the
                    // row is absent.
                    Func<PaymentMethodDto.PaymentMethodParameterRow> stored = () => PaymentManager.GetPaymentMethod(id, true).PaymentMethodParameter.Cast<PaymentMethodDto.PaymentMethodParameterRow>().SingleOrDefault(p => p.Parameter == gateway[1]);
                    var dto = PaymentManager.GetPaymentMethod(id, true);
                    var control = Configure(gateway[0], dto);
                    var box = (CheckBox)control.FindControl(gateway[2]);
                    // The checkbox starts checked, following the stored parameter.
                    Assert.True(box.Checked);
                    box.Checked = false;
                    ((IGatewayControl)control).SaveChanges(dto);
                    PaymentManager.SavePayment(dto);
                    // Unchecking the box and saving stores the parameter as False.
                    Assert.Equal("False", stored().Value);

                    // With the parameter row deleted, the control is loaded again and the box is
                    // checked. Saving then creates the row again with the value True.
                    dto.PaymentMethodParameter.Cast<PaymentMethodDto.PaymentMethodParameterRow>().Single(p => p.Parameter == gateway[1]).Delete();
                    PaymentManager.SavePayment(dto);
                    Assert.Null(stored());
                    dto = PaymentManager.GetPaymentMethod(id, true);
                    control = Configure(gateway[0], dto);
                    ((CheckBox)control.FindControl(gateway[2])).Checked = true;
                    ((IGatewayControl)control).SaveChanges(dto);
                    PaymentManager.SavePayment(dto);
                    Assert.Equal("True", stored().Value);

                    // Without a payment method, the control is hidden.
                    Assert.False(Configure(gateway[0], null).Visible);
                }
            }
        }
    }
}
