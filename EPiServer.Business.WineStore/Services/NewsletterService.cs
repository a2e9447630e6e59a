/*
 * WCF endpoint for newsletter sign-up. It passes the email and the secure text to
 * RegisterMailController, with the fixed value "Newsletter" and an empty string as the last two
 * arguments.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class NewsletterService : INewsletterService
    {
        public ResultMessage RegisterEmail(string email, string secureText)
        {
            return new RegisterMailController().RegisterEmail(email, secureText, "Newsletter", string.Empty);
        }

    }
}
