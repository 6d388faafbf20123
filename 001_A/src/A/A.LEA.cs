namespace A
{
	/// <summary>
	/// Method delegate for a method which returns a list of items.
	/// </summary>
	/// <typeparam name="TSource">The input type.</typeparam>
	/// <typeparam name="TItem">The list items type.</typeparam>
	/// <param name="dataObject">The datasource.</param>
	/// <returns>A list of output items.</returns>
    internal delegate System.Collections.Generic.IList<TItem> ListProvider<TSource, TItem>(TSource dataObject);
}
