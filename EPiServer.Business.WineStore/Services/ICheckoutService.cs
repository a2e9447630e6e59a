/*
 * WCF contract for the checkout steps, with every response returned as JSON. Every operation
 * except GetPaymentCost is a POST with a wrapped JSON body whose property names match the
 * parameters. Shipping options can be requested for a full Address or for a stored address id. The
 * address forms submit billing data together with a chosen shipping method id.
 */
namespace EPiServer.Business.WineStore.Services
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using EPiServer.Business.Commerce.Services;
    using EPiServer.Business.WineStore.Objects;

    [ServiceContract]
    public interface ICheckoutService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CompanyCheckoutPaymentResult GetPaymentStepInformation(string languageCode);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        CheckoutResult GetShippingOptionsForAddress(Address address);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        CheckoutResult GetShippingOptionsByAddressId(Guid addressId);

        /// <summary>
        /// As a GET with no parameters, this can be called by a plain URL request that has no body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CheckoutResult GetPaymentCost();

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        CheckoutResult SubmitAddressForm(bool useAsDeliveryAddress, Guid selectedShippingMethodId, Address billingAddress, Guid billingAddressId);

        /// <summary>
        /// The company form adds isMultipleShipment and a DeliveryInfo array to the inputs of
        /// SubmitAddressForm. In JSON the array is sent as a list of objects under
        /// multipleDeliveryInfo.
        /// </summary>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        CheckoutResult SubmitCompanyAddressForm(bool isMultipleShipment, Guid selectedShippingMethodId, DeliveryInfo[] multipleDeliveryInfo, bool useAsDeliveryAddress, Address billingAddress, Guid billingAddressId);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        CheckoutResult ResetShippingAddress();
    }
}
