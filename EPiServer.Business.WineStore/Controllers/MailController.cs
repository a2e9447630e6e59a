using System;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;

namespace EPiServer.Business.WineStore.Controllers
{
    /// <summary>
    /// Provides methods for sending emails
    /// </summary>
    public class MailController
    {
        /// <summary>
        /// Gets or sets a value indicating whether Secure Socket Layer (SSL) encryption is used to access the SMTP server.
        /// </summary>
        public bool EnableSecureSocketLayer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the specified <see cref="P:System.Net.Mail.MailMessage.Body"/> is HTML.
        /// </summary>
        public bool IsBodyHtml { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailController"/> class.
        /// </summary>
        public MailController()
            : this(false, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MailController" /> class.
        /// </summary>
        /// <param name="enableSecureSocketLayer">Whether Secure Socket Layer (SSL) encryption is used to access the SMTP server.</param>
        /// <param name="isBodyHtml">Whether the specified <see cref="System.Net.Mail.MailMessage.Body" /> is HTML.</param>
        public MailController(bool enableSecureSocketLayer, bool isBodyHtml)
        {
            EnableSecureSocketLayer = enableSecureSocketLayer;
            IsBodyHtml = isBodyHtml;
        }

        /// <summary>
        /// Sends an email.
        /// </summary>
        /// <param name="from">From email address.</param>
        /// <param name="to">To email address.</param>
        /// <param name="subject">Subject of the email.</param>
        /// <param name="body">Body of the email.</param>
        public void SendMail(string from, string to, string subject, string body)
        {
            // Host, port and credentials come from the application's mail settings; a pickup folder
            // there is set here.
            using (var smtpClient = new SmtpClient
            {
                EnableSsl = EnableSecureSocketLayer,
            })
            {
                // Mono's SmtpClient does not read the pickup folder of the mail settings, and no runtime takes a relative one.
                var settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                if (settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    smtpClient.DeliveryMethod = settings.DeliveryMethod;
                    smtpClient.PickupDirectoryLocation = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings.SpecifiedPickupDirectory.PickupDirectoryLocation)).FullName;
                }

                // The message and the SMTP client are disposed after sending.
                using (MailMessage message = new MailMessage(from, to, subject, body) { IsBodyHtml = IsBodyHtml })
                {
                    smtpClient.Send(message);
                }
            }
        }
    }
}
