namespace EPiServer.Business.WineStore.Objects
{
	/// <summary>
	/// Association item
	/// </summary>
	public class AssociationItem
	{
		/// <summary>
		/// Gets or sets the product code.
		/// </summary>
		/// <value>The product code.</value>
		public string ProductCode { get; set; }
		/// <summary>
		/// Gets or sets the entry link.
		/// </summary>
		/// <value>The entry link.</value>
		public string EntryLink { get; set; }
		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName { get; set; }
		/// <summary>
		/// Gets or sets the image link.
		/// </summary>
		/// <value>The image link.</value>
		public string ImageLink { get; set; }
		/// <summary>
		/// Gets or sets the short description.
		/// </summary>
		/// <value>The short description.</value>
		public string ShortDescription { get; set; }
	}
}
