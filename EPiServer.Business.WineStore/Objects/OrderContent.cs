using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Objects
{
	/// <summary>
	/// The order content class
	/// </summary>
	public class OrderContent
	{
		/// <summary>
		/// Gets or sets the order number.
		/// </summary>
		/// <value>The order number.</value>
		public string OrderNumber { get; set; }
		/// <summary>
		/// Gets or sets the email address.
		/// </summary>
		/// <value>The email address.</value>
		public string EmailAddress { get; set; }
	}
}
