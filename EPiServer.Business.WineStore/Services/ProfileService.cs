/*
 * Lets a company administrator remove a member contact from the organization.
 * DeleteContactFromOrganization runs DeleteContact inside ExecuteWithAntiForgery and attaches the
 * returned token key. DeleteContact refuses to remove the organization's primary contact, giving a
 * translated message. Otherwise it detaches the contact by clearing its OwnerId, but only under
 * the conditions below.
 */
using System;
using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Helpers;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Core;
using Mediachase.BusinessFoundation.Data;
using Mediachase.Commerce.Customers;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class ProfileService : ServiceBase, IProfileService
    {
        public ResultMessage DeleteContactFromOrganization(Guid contactPrimaryKeyId)
        {
            var ret = new ResultMessage();

            // If the token check fails the lambda never runs, and ret stays a fresh ResultMessage
            // whose IsSuccess is false.
            var generatedToken = ExecuteWithAntiForgery(() => { ret = DeleteContact(contactPrimaryKeyId); });
            ret.TokenKey = generatedToken;
            return ret;
        }
        
        protected virtual ResultMessage DeleteContact(Guid contactPrimaryKeyId)
        {
            var ret = new ResultMessage()
            {
                IsSuccess = false,
                Message = string.Empty
            };

            var organization = CustomerContext.Current.CurrentContact.ContactOrganization;

            // The primary contact can never be removed. The translated message tells the user why.
            if (organization != null
                && organization.PrimaryContactId == contactPrimaryKeyId)
            {
                ret.Message =
                    LanguageManager.Instance.Translate(
                     "/WineStore/CompanyProfile/MemberList/DeletePrimaryMemberError");
                return ret;
            }

            var contact = CustomerContext.Current.GetContactById(contactPrimaryKeyId);
            var currentContact = CustomerContext.Current.CurrentContact;

            // Only the company admin takes a member out, and only one of the admin's own company.
            if (contact != null && ProfileHelper.IsCompanyAdmin && contact.OwnerId == organization.PrimaryKeyId && contact.PrimaryKeyId != currentContact.PrimaryKeyId)
            {
                // Removal means clearing the link to the organization and saving. Success is read
                // back from the saved contact, so it is true only if OwnerId is still empty after
                // the save.
                contact.OwnerId = null;
                contact = contact.SaveChanges();
                ret.IsSuccess = !contact.OwnerId.HasValue;
            }
            
            return ret;
        }
    }
}
