/*
 * Contract that exposes a settable PromotionContext and evaluates promotions against a
 * PromotionFilter.
 */
namespace EPiServer.Business.WineStore.Services
{
    using Mediachase.Commerce.Marketing;

    public interface IPromotionHelper
    {
        PromotionContext PromotionContext { get; set; }

        void Evaluate(PromotionFilter filter);
    }
}
