using System.ServiceModel;
using System.ServiceModel.Activation;
using EPiServer.Business.WineStore.Controllers;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Services
{
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	public class CartService : ServiceBase, ICartService
	{
		private CartController _cartController;
		private ILanguageManager _languageManager;

		/// <summary>
		/// WCF creates the service through this parameterless constructor, which supplies the
		/// default collaborators.
		/// </summary>
		public CartService() : this(new CartController(), new DefaultLanguageManager())
		{
		}

		public CartService(CartController cartController, ILanguageManager languageManager)
		{
			_cartController = cartController;
			_languageManager = languageManager;
		}

		/// <summary>
		/// Adds the specific product with given quantity to the shopping cart.
		/// </summary>
		/// <param name="productCode">The code of the product.</param>
		/// <param name="quantity">The quantity to be purchased.</param>
		/// <returns>The result message of service execute.</returns>
		public ResultMessage AddToCart(string productCode, int quantity)
		{
			// Null and empty codes are rejected, but a whitespace-only code passes.
			if (string.IsNullOrEmpty(productCode))
			{
				return new ResultMessage { IsSuccess = false, Message = _languageManager.Translate("/WineStore/Service/NoProductCode") };
			}
			// Zero and negative quantities are rejected before anything reaches the controller.
			if (quantity <= 0)
			{
				return new ResultMessage { IsSuccess = false, Message = _languageManager.Translate("/WineStore/Service/NoProductQuantity") };
			};
			// IsSuccess starts false and is set true only after the controller call returns, so an
			// exception thrown from that call never reports success.
			var result = new ResultMessage { IsSuccess = false, Message = string.Empty };
			// The token key returned by ExecuteWithAntiForgery goes back to the caller in
			// TokenKey, so only requests that pass validation receive a fresh token.
			result.TokenKey = ExecuteWithAntiForgery(() => { _cartController.AddToCart(productCode, quantity); });
			result.IsSuccess = true;
			return result;
		}

        /// <summary>
        /// Adds the specific product with given quantity to the wish list
        /// </summary>
        /// <param name="productCode">The code of the product.</param>
        /// <param name="quantity">The quantity to be purchased.</param>
        /// <returns>The result message of service execute.</returns>
        public ResultMessage AddToWishList(string productCode, int quantity)
        {
            if (string.IsNullOrEmpty(productCode))
            {
                return new ResultMessage { IsSuccess = false, Message = _languageManager.Translate("/WineStore/Service/NoProductCode") };
            }
            if (quantity <= 0)
            {
                return new ResultMessage { IsSuccess = false, Message = _languageManager.Translate("/WineStore/Service/NoProductQuantity") };
            };
            var result = new ResultMessage { IsSuccess = false, Message = string.Empty };
            result.TokenKey = ExecuteWithAntiForgery(() => { _cartController.AddToWishList(productCode, quantity); });
            result.IsSuccess = true;
            return result;
        }
    }
}
