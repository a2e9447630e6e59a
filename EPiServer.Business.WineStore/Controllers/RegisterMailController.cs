/*
 * Handles newsletter sign-up and opt-out against EPiServer Mail recipient lists. Every outside
 * step goes through a delegate field: reading and creating lists, adding and unsubscribing
 * recipients, and validating and checking addresses. Each constructor therefore decides which
 * steps are set, and a method needing a delegate that the constructor left null cannot run.
 * RegisterEmail checks the address and the captcha text, creates the named list on demand under a
 * shared lock, and adds the recipient through the add delegate. UnsubscribeMail and IsSubscribed
 * match recipients case-insensitively among those not yet unsubscribed.
 */
using System;
using System.Linq;
using System.Web;
using EPiServer.Business.WineStore.Extensions;
using EPiServer.Business.WineStore.Objects;
using EPiServer.Common.Data;
using EPiServer.Mail.Core;
using EPiServer.Mail.Core.Sources;
using EPiServer.Mail.Sources.Internal;
using Mediachase.Commerce.Catalog.Objects;
using System.Security.Cryptography;
using System.Text;

namespace EPiServer.Business.WineStore.Controllers
{
    public class RegisterMailController
    {
        private const string _recipientSource = "Standard";
        private readonly Func<Recipient, RecipientContainer, bool> _addRecipient;
        private readonly Func<string, bool> _createNewList;
        private readonly Func<string, IRecipientSource> _getRecipientSource;
        private readonly Func<RecipientContainer, RecipientContainer> _addRecipientContainer;
        private readonly Func<string, RecipientContainer> _getRecipientContainer;
        private readonly DatabaseHandler _dbHandler;
        /// <summary>
        /// The expected captcha answer; RegisterEmail sets it to null after one correct answer, so
        /// an instance accepts a given answer only once.
        /// </summary>
        private string _secureText;
        private readonly Func<string, bool> _isValidEmail;
        private readonly Func<string, string, bool> _isRegisteredMail;
        private readonly Func<RecipientContainer, RecipientCollection> _getRecipients;
        private readonly Action<Recipient, bool> _unsubscribeMail;


        /// <summary>
        /// Binds every delegate to live services: a mail Source, the mail module's recipient-source
        /// lookup, the shared DatabaseHandler and the session's captcha value. The expected text
        /// stays empty when there is no HTTP context, session or captcha.
        /// </summary>
        public RegisterMailController()
        {
            source = new Source();
            _addRecipient = AddRecipient;
            _createNewList = CreateNewList;
            _getRecipientSource = EPiServerMailModule.GetRecipientSource;
            _addRecipientContainer = source.AddRecipientContainer;
            _getRecipientContainer = source.GetRecipientContainer;
            _dbHandler = DatabaseHandler.Instance;
            // Get secure word
            _secureText = string.Empty;
            if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session["captcha"] != null)
            {
                _secureText = HttpContext.Current.Session["captcha"].ToString();
            }
            _isValidEmail = IsValidEmail;
            _isRegisteredMail = IsRegisteredMail;
            _getRecipients = source.GetRecipients;
            _unsubscribeMail = source.UnsubscribeRecipient;
        }

        private Source source = new Source();

        /// <summary>
        /// Sets only the lookup, recipient-listing and unsubscribe delegates, which is all that
        /// UnsubscribeMail and IsSubscribed use; the other delegates stay null.
        /// </summary>
        public RegisterMailController(Func<string, RecipientContainer> getRecipientContainer, Func<RecipientContainer, RecipientCollection> getRecipients,
            Action<Recipient, bool> unsubscribeEmail)
        {
            _getRecipientContainer = getRecipientContainer;
            _getRecipients = getRecipients;
            _unsubscribeMail = unsubscribeEmail;
        }

        /// <summary>
        /// The caller supplies every delegate RegisterEmail needs, including the expected secure
        /// text.
        /// </summary>
        public RegisterMailController(Func<Recipient, RecipientContainer, bool> addRecipient, Func<string, bool> createNewList, Func<string, RecipientContainer> getRecipientContainer, string secureText, Func<string, bool> isValidEmail, Func<string, string, bool> isRegisteredMail)
        {
            _addRecipient = addRecipient;
            _createNewList = createNewList;
            _getRecipientContainer = getRecipientContainer;
            _secureText = secureText;
            _isValidEmail = isValidEmail;
            _isRegisteredMail = isRegisteredMail;
        }


        /// <summary>
        /// Uses the fixed secure text 123456, accepts any email and treats none as already
        /// registered; lists are created through this class's CreateNewList with the supplied
        /// source and container delegates.
        /// </summary>
        public RegisterMailController(Func<Recipient, RecipientContainer, bool> addRecipient, Func<string, 
                RecipientContainer> getRecipientContainer, Func<string, IRecipientSource> getRecipientSource, Func<RecipientContainer, RecipientContainer> addRecipientContainer) 
        {
            _addRecipient = addRecipient;
            _createNewList = CreateNewList; 
            _getRecipientSource = getRecipientSource;
            _addRecipientContainer = addRecipientContainer;
            _getRecipientContainer = getRecipientContainer;
            _secureText = "123456";
            _isValidEmail = s => { return true; };
            _isRegisteredMail = (a, b)=> false;
        }

        /// <summary>
        /// Adds recipients through this class's AddRecipient on the given DatabaseHandler, with the
        /// same fixed text and permissive checks.
        /// </summary>
        public RegisterMailController(Func<string, bool> createNewList, Func<string, RecipientContainer> getRecipientContainer, DatabaseHandler dbHandler)
        {
            _addRecipient = AddRecipient;
            _createNewList = createNewList;
            _getRecipientContainer = getRecipientContainer;
            _dbHandler = dbHandler;
            _secureText = "123456";
            _isValidEmail = s => { return true; };
            _isRegisteredMail = (a, b)=> false;
        }

        /// <summary>
        /// Keeps the real length and pattern check, but uses the fixed secure text and reports no
        /// address as already registered.
        /// </summary>
        public RegisterMailController(Func<Recipient, RecipientContainer, bool> addRecipient, Func<string, bool> createNewList, Func<string, RecipientContainer> getRecipientContainer)
        {
            _addRecipient = addRecipient;
            _createNewList = createNewList;
            _getRecipientContainer = getRecipientContainer;
            _secureText =  "123456";
            _isValidEmail = IsValidEmail;
            _isRegisteredMail = (a, b) => false;
        }

        private bool IsValidEmail(string inputEmail)
        {
            // Rejects addresses longer than StoreConstants.EmailMaxLength before matching the
            // pattern; the input must not be null.
            return inputEmail.Length <= StoreConstants.EmailMaxLength && StoreConstants.EmailValidationRegex.IsMatch(inputEmail);
        }

        public bool UnsubscribeMail(string email, string recipientContainerName)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(recipientContainerName))
                return false;
            var recipientContainer = _getRecipientContainer.Invoke(recipientContainerName);
            if (recipientContainer == null)
                return false;
            var recipients = _getRecipients.Invoke(recipientContainer);
            // Matching ignores case and skips recipients already unsubscribed; only the first
            // match is passed to the unsubscribe delegate, with true as its flag.
            var first = recipients.Where(a => a.Email.Equals(email, StringComparison.OrdinalIgnoreCase) && !a.IsUnsubscribed).FirstOrDefault();
                
            if (first == null)
                return false;
            _unsubscribeMail.Invoke(first, true);
            return true;
        }


        public bool IsSubscribed(string email, string recipientContainerName)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(recipientContainerName))
                return false;
            var recipientContainer = _getRecipientContainer.Invoke(recipientContainerName);
            if (recipientContainer == null)
                return false;
            var recipients = _getRecipients.Invoke(recipientContainer);
            // True when at least one active recipient has the address; empty arguments or a
            // missing list give false.
            return recipients.Where(a => a.Email.Equals(email, StringComparison.OrdinalIgnoreCase) && !a.IsUnsubscribed).Count() > 0;
        }

        public bool IsRegisteredMail(string email, string containerName)
        {
            // Ignores the injected delegates and queries a new Source on each call; a missing list
            // counts as not registered.
            var source = new Source();
            var container = source.GetRecipientContainer(containerName);
            return container == null ? false : container.ContainEmail(email);
        }

        public static Guid StringToGuid(string userName)
        {
            using (MD5 md5 = MD5.Create())
            {
                // MD5 yields 16 bytes, exactly the size of a Guid, so the same name always maps to
                // the same Guid under the same default encoding.
                byte[] encodedBytes = md5.ComputeHash(Encoding.Default.GetBytes(userName));
                return new Guid(encodedBytes);
            }
        }

        public ResultMessage RegisterEmail(string email, string secureText, string mailListName, string userId)
        {
            // The address format is checked first and the secure text second (case-insensitive,
            // empty fails), and each check returns its own failure message.
            if (!_isValidEmail(email))
                return new ResultMessage
                {
                    IsSuccess = false,
                    Message = ServiceMessage.NewsletterInvalidEmail.ToString()
                };
            if (string.IsNullOrEmpty(secureText) || !secureText.Equals(_secureText, StringComparison.OrdinalIgnoreCase))
                return new ResultMessage
               {
                   IsSuccess = false,
                   Message = ServiceMessage.NewsletterInvalidSecureCode.ToString()
               };
            // if contain email,, return success.
            _secureText = null;
            // Clearing the session captcha as well as the stored text makes a correct answer
            // single-use.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Session["captcha"] = null;
            }
            var recipientContainer = _getRecipientContainer(mailListName);
            if (recipientContainer == null)
            {
                // The static lock is shared by all instances, and the container is fetched again
                // inside it, so only the first of several concurrent requests creates a missing
                // list. A failed creation returns IsSuccess false with NewsletterOtherCase.
                lock (syncRoot)
                {
                    // Double-check locking;
                    recipientContainer = _getRecipientContainer(mailListName);
                    if (recipientContainer == null)
                    {
                        if (_createNewList(mailListName))
                            recipientContainer = _getRecipientContainer(mailListName);
                        else
                            return new ResultMessage
                                       {
                                           IsSuccess = false,
                                           Message = ServiceMessage.NewsletterOtherCase.ToString()
                                       };
                    }
                }
            }

            // EPiServer Recipient Id need userid
            Recipient recipient;
            // Without a user id the recipient gets no Guid. Otherwise userId must be in Guid
            // format or the Guid constructor throws FormatException, and the container's ID is
            // attached.
            if (string.IsNullOrEmpty(userId))
            {
                recipient = new Recipient(email, false, new AttributeCollection());
            }
            else
            {
                Guid uid = new Guid(userId);
                recipient = new Recipient(uid, email, false, recipientContainer.ID, new AttributeCollection());
            }

            // Every result from here on carries NewsletterOtherCase, so callers tell outcomes
            // apart only by IsSuccess.
            if (_isRegisteredMail.Invoke(email , mailListName))
                return new ResultMessage()
                            {
                                IsSuccess = true,
                                Message = ServiceMessage.NewsletterOtherCase.ToString()
                            };

            return new ResultMessage
                       {
                           IsSuccess = _addRecipient.Invoke(recipient, recipientContainer),
                           Message = ServiceMessage.NewsletterOtherCase.ToString()
                       };
        }

        private bool CreateNewList(string mailListName)
        {
            // Looks up the recipient source named Standard and casts it to IRecipientStore; the
            // cast throws if that source is not a store, while null gives false. Success means the
            // add delegate returned a container.
            var recipientStore = (IRecipientStore)_getRecipientSource(_recipientSource);
            if (recipientStore != null)
            {
                var recipientContainer = new RecipientContainer(mailListName, recipientStore);
                return _addRecipientContainer(recipientContainer) != null;
            }
            return false;
        }

        // ReSharper disable InconsistentNaming
        private static object syncRoot = new object();
        // ReSharper restore InconsistentNaming

        private bool AddRecipient(Recipient recipient, RecipientContainer recipientContainer)
        {
            // Joins a transaction already open on the handler; otherwise it opens its own and
            // commits it, or rolls it back on failure. Exceptions are always rethrown.
            bool intransaction = _dbHandler.InTransaction;
            if (!intransaction)
                _dbHandler.BeginTransaction();
            try
            {

                _dbHandler.GetScalar(true, "spEPiServerMailAddRecipient", recipient.Email,
                                         recipient.IsUnsubscribed,
                                         recipientContainer.ID);

                // The list's recipient count is written as the in-memory NumOfRecipients plus one,
                // e.g. 41 becomes 42.
                _dbHandler.ExecuteNonQuery(true, "spEPiServerMailUpdateRecipientContainer", recipientContainer.ID,
                                           recipientContainer.Name,
                                           recipientContainer.NumOfRecipients + 1);

                if (!intransaction)
                {
                    _dbHandler.Commit();
                    return true;
                }
                   
            }
            catch (Exception)
            {
                if (!intransaction)
                    _dbHandler.Rollback();
                throw;
            }
            // Inside a caller's transaction the insert is left to that transaction to commit.
            return true;
        }
    }
}
