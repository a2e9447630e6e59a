// Stand-in for the commerce host library (Mediachase.Commerce.Orders.Exceptions): the payment processing exception.
using System;

namespace Mediachase.Commerce.Orders.Exceptions
{
    public class PaymentException : Exception
    {
        public enum ErrorType
        {
            ConfigurationError,
            ProviderError
        }

        public PaymentException(ErrorType type, string code, string message) : base(message)
        {
            Type = type;
            Code = code;
        }

        public ErrorType Type { get; private set; }

        public string Code { get; private set; }
    }
}
