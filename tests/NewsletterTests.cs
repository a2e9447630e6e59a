/*
 * Covers newsletter sign-up: the captcha image, the results of NewsletterService.RegisterEmail,
 * and the list operations of RegisterMailController. Each body runs inside a RequestContext whose
 * session holds the expected code under the key captcha. Either the captcha page sets that code or
 * the test writes it directly. Rows counts list entries through the mail Source, ignoring case, to
 * prove that no duplicates are added.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Services;
using EPiServer.Mail.Sources.Internal;
using Xunit;

namespace EPiServer.Business.WineStore.Tests
{
    public class NewsletterTests
    {
        /// <summary>Runs the captcha page on the current request; returns the image it wrote.</summary>
        private static byte[] LoadCaptcha(HttpContext context)
        {
            // Setting the MemoryStream as the response filter captures the bytes the handler
            // writes. Flush pushes buffered output through the filter before the bytes are read.
            var output = new MemoryStream();
            context.Response.Filter = output;
            // Loads the page type by name from the UI assembly; throwOnError makes a missing type
            // fail the test.
            var page = (IHttpHandler)Activator.CreateInstance(Type.GetType("EPiServer.Business.WineStore.UI.Templates.WineStore.Pages.Captcha, EPiServer.Business.WineStore.UI", true));
            page.ProcessRequest(context);
            context.Response.Flush();
            return output.ToArray();
        }

        private static int Rows(string list, string email)
        {
            return new Source().GetRecipients(new Source().GetRecipientContainer(list)).Count(r => r.Email.Equals(email, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void SignUpWithTheCaptchaShownAddsTheEmailToTheNewsletterList()
        {
            SiteHost.Run(SignUpWithTheCaptchaShownAddsTheEmailToTheNewsletterListInSite);
        }

        private static void SignUpWithTheCaptchaShownAddsTheEmailToTheNewsletterListInSite()
        {
            using (var request = new RequestContext())
            {
                var image = LoadCaptcha(request.Context);
                Assert.Equal("image/GIF", request.Context.Response.ContentType);
                using (var bitmap = new System.Drawing.Bitmap(new MemoryStream(image)))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Gif.Guid, bitmap.RawFormat.Guid);
                }
                // The code the page stored in the session is the one the sign-up must match.
                var captcha = (string)request.Context.Session["captcha"];
                Assert.Matches("^[0-9a-zA-Z]{8}$", captcha);

                var result = new NewsletterService().RegisterEmail("reader@example.com", captcha);

                Assert.True(result.IsSuccess);
                Assert.True(new RegisterMailController().IsSubscribed("reader@example.com", "Newsletter"));
            }
        }

        [Fact]
        public void BadEmailWrongOrUsedCaptchaAndAKnownEmailGiveTheirResults()
        {
            SiteHost.Run(BadEmailWrongOrUsedCaptchaAndAKnownEmailGiveTheirResultsInSite);
        }

        private static void BadEmailWrongOrUsedCaptchaAndAKnownEmailGiveTheirResultsInSite()
        {
            using (var request = new RequestContext())
            {
                var service = new NewsletterService();
                // With no code in the session, even an empty code is rejected as invalid.
                Assert.Equal("NewsletterInvalidSecureCode", service.RegisterEmail("first@example.com", "").Message);

                request.Context.Session["captcha"] = "AbC12345";
                var badEmail = service.RegisterEmail("not-an-email", "AbC12345");
                Assert.False(badEmail.IsSuccess);
                Assert.Equal("NewsletterInvalidEmail", badEmail.Message);
                // The code differs from the session's code in its last character, so it is
                // refused.
                var wrongCode = service.RegisterEmail("first@example.com", "AbC12346");
                Assert.False(wrongCode.IsSuccess);
                Assert.Equal("NewsletterInvalidSecureCode", wrongCode.Message);

                // The match ignores case, and a success removes the code from the session, so the
                // same code cannot be used a second time.
                Assert.True(service.RegisterEmail("first@example.com", "abc12345").IsSuccess);
                Assert.Null(request.Context.Session["captcha"]);
                Assert.Equal("NewsletterInvalidSecureCode", service.RegisterEmail("second@example.com", "abc12345").Message);

                request.Context.Session["captcha"] = "XYZ98765";
                // The same email in different case succeeds with NewsletterOtherCase and still
                // leaves a single row.
                var again = service.RegisterEmail("FIRST@example.com", "XYZ98765");
                Assert.True(again.IsSuccess);
                Assert.Equal("NewsletterOtherCase", again.Message);
                Assert.Equal(1, Rows("Newsletter", "first@example.com"));
            }
        }

        [Fact]
        public void MemberListsAreCreatedCountedAndUnsubscribedOnce()
        {
            SiteHost.Run(MemberListsAreCreatedCountedAndUnsubscribedOnceInSite);
        }

        private static void MemberListsAreCreatedCountedAndUnsubscribedOnceInSite()
        {
            using (var request = new RequestContext())
            {
                foreach (var email in new[] { "one@example.com", "two@example.com" })
                {
                    // The code is set again before each registration.
                    request.Context.Session["captcha"] = "1234";
                    Assert.True(new RegisterMailController().RegisterEmail(email, "1234", "Offers", RegisterMailController.StringToGuid(email).ToString()).IsSuccess);
                }
                Assert.Equal(2, new Source().GetRecipientContainer("Offers").NumOfRecipients);

                var controller = new RegisterMailController();
                // Lookups and unsubscribing ignore email case. A second unsubscribe, or one on an
                // unknown list, returns false.
                Assert.True(controller.IsSubscribed("TWO@example.com", "Offers"));
                Assert.True(controller.UnsubscribeMail("Two@Example.com", "Offers"));
                Assert.False(controller.IsSubscribed("two@example.com", "Offers"));
                Assert.True(controller.IsSubscribed("one@example.com", "Offers"));
                Assert.False(controller.UnsubscribeMail("two@example.com", "Offers"));
                Assert.False(controller.UnsubscribeMail("one@example.com", "NoSuchList"));
                Assert.False(controller.IsSubscribed("one@example.com", "NoSuchList"));
            }
        }
    }
}
