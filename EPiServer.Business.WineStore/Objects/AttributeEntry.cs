namespace EPiServer.Business.WineStore.Objects
{
  /// <summary>
  /// Store attribute(meta field) title and its value.
  /// </summary>
  public class AttributeEntry
  {
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
      // Friendly name of the meta field, shown as the label on the product view.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    public string Value
    {
      // First stored value of the field, or an empty string when there is none.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description
    {
      get;
      set;
    }
  }
}
