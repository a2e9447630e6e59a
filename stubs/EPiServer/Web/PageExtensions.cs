// Stand-in for the CMS host library (EPiServer.Web.PageExtensions): the anti-forgery token the store's AntiForgeryHelper issues.
using System;
using System.Security.Cryptography;

namespace EPiServer.Web.PageExtensions
{
    /// <summary>A random form token.</summary>
    public class AntiForgeryToken
    {
        private readonly byte[] _value;

        private AntiForgeryToken(byte[] value)
        {
            _value = value;
        }

        public static AntiForgeryToken NewToken()
        {
            var value = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(value);
            }
            return new AntiForgeryToken(value);
        }

        public string ToBase64String()
        {
            return Convert.ToBase64String(_value);
        }
    }
}
