namespace A
{
	/// <summary>
	/// The property bag under the name that copies of the framework in this folder give it where a page's
	/// values are composed (DAN's record and template values): a <see cref="Pelvedor.PropertyBag"/> whose Add
	/// is named N.
	/// </summary>
	internal class FDA : Pelvedor.PropertyBag
	{
		internal FDA N(string key, object value)
		{
			Add(key, value);
			return this;
		}
	}
}
