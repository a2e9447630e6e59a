// Stand-in for the commerce host library (Mediachase.Commerce.Plugins.Payment): base of payment gateways.
namespace Mediachase.Commerce.Plugins.Payment
{
    /// <summary>A payment gateway, created by class name from a payment method row.</summary>
    public abstract class AbstractPaymentGateway
    {
        /// <summary>Processes the payment; on failure sets message and returns false.</summary>
        public abstract bool ProcessPayment(Mediachase.Commerce.Orders.Payment payment, ref string message);
    }
}
