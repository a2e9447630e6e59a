/*
 * WCF contract for address operations exposed as JSON over POST, each returning an AddressResult.
 * Every operation uses WrappedRequest, so the request body is one JSON object whose property names
 * must match the parameter names exactly. The operations come in pairs, and each Member form takes
 * an extra contactPrimaryKeyId Guid ahead of the other arguments.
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
    public interface IAddressService
    {
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        AddressResult AddAddress(Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress);

        /// <summary>
        /// Has the same shape as AddAddress with the contact key first, for example a body of
        /// {"contactPrimaryKeyId": "...", "address": {...}, "isDefaultBillingAddress": true,
        /// "isDefaultShippingAddress": false}.
        /// </summary>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        AddressResult AddMemberAddress(Guid contactPrimaryKeyId, Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        AddressResult EditAddress(Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        AddressResult EditMemberAddress(Guid contactPrimaryKeyId, Address address, bool isDefaultBillingAddress, bool isDefaultShippingAddress);

        /// <summary>
        /// Example body: {"addressId": "..."}; the single Guid still goes inside a wrapping object
        /// because of WrappedRequest.
        /// </summary>
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        AddressResult GetAddress(Guid addressId);

        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        [OperationContract]
        AddressResult GetMemberAddress(Guid contactPrimaryKeyId, Guid addressId);
    }
}
