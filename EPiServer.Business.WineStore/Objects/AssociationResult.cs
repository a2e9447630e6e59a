using System.Collections.Generic;
using EPiServer.Business.WineStore.Objects;

namespace EPiServer.Business.WineStore.Objects
{
	/// <summary>
	/// Association item result
	/// </summary>
	public class AssociationResult : IMessage
	{
		/// <summary>
		/// Gets or sets the collection of AssociationItems.
		/// </summary>
		/// <value>The items.</value>
		public IEnumerable<AssociationItem> Items { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this instance is success.
		/// </summary>
		/// <value><c>true</c> if this instance is success; otherwise, <c>false</c>.</value>
		public bool IsSuccess { get; set; }
		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message { get; set; }
	}
}
