/*
 * Issues a per-session anti-forgery token and checks a submitted value against it.
 * GenerateTokenKey stores a fresh Base64 token in the session under TokenKey, replacing any
 * earlier one, and IsValid compares a submitted string with the stored token. Both need
 * HttpContext.Current with session state, and the helper itself is a lazily created shared
 * instance.
 */
using EPiServer.Web.PageExtensions;
using System.Web;

namespace EPiServer.Business.WineStore.Helpers
{
    public class AntiForgeryHelper
    {
        private const string TokenKey = "TokenKey";

        private static AntiForgeryHelper _antiForgeryHelper;

        private AntiForgeryHelper()
        {
        }

        public static AntiForgeryHelper Instance
        {
            get
            {
                if (_antiForgeryHelper == null)
                {
                    _antiForgeryHelper = new AntiForgeryHelper();
                }

                return _antiForgeryHelper;
            }
        }

        /// <summary>
        /// Generates the token key.
        /// </summary>
        /// <returns>System.String.</returns>
        public virtual string GenerateTokenKey()
        {
            var token = AntiForgeryToken.NewToken().ToBase64String();
            HttpContext.Current.Session[TokenKey] = token;
            return token;
        }

        /// <summary>
        /// Determines whether the specified token key matches the current one.
        /// </summary>
        /// <param name="tokenKey">The token key.</param>
        /// <returns>System.Boolean.</returns>
        public virtual bool IsValid(string tokenKey)
        {
            var currentTokenKey = CurrentTokenKey;
            // This fails whenever no token has been generated in this session, so a submitted
            // value can only pass by matching a stored token exactly.
            return !string.IsNullOrEmpty(currentTokenKey) && currentTokenKey == tokenKey;
        }

        /// <summary>
        /// Gets the current token key.
        /// </summary>
        public virtual string CurrentTokenKey
        {
            get
            {
                // Returns string.Empty when the session holds no token.
                if (HttpContext.Current.Session[TokenKey] != null)
                {
                    return HttpContext.Current.Session[TokenKey].ToString();
                }
                return string.Empty;
            }
        }
    }
}
