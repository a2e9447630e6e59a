/*
 * WCF JSON contract with one POST operation that takes a contact's primary key Guid in a wrapped
 * body and returns a ResultMessage.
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
    public interface IProfileService
    {
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.WrappedRequest, ResponseFormat = WebMessageFormat.Json)]
        ResultMessage DeleteContactFromOrganization(Guid contactPrimaryKeyId);
    }
}
