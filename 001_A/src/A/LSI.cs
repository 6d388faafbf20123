namespace A
{
	/// <summary>
	/// The first attribute of the given type on a type or member, under the name that MSI gives
	/// <see cref="AttributeExtensions.GetAttribute{TAttribute}(object)"/>.
	/// </summary>
	internal static class LSI
	{
		internal static TAttribute N<TAttribute>(object element) where TAttribute : System.Attribute
		{
			return AttributeExtensions.GetAttribute<TAttribute>(element);
		}
	}
}
