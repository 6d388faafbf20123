namespace A
{
	/// <summary>
	/// The property bag under the names that copies of the framework in this folder give it (an event or a
	/// contact to add, the values a widget is configured with): a <see cref="Pelvedor.PropertyBag"/> whose Add is
	/// named Q, whose From (text split into lines and cells) is the static Q, and whose Empty is Z.
	/// </summary>
	internal class MSC : Pelvedor.PropertyBag
	{
		internal static readonly MSC Z = new MSC();

		public MSC()
		{
		}

		public MSC(Pelvedor.PropertyBag src) : base(src)
		{
		}

		internal MSC Q(string key, object value)
		{
			Add(key, value);
			return this;
		}

		internal static MSC Q(string value, string lineseperators, string cellseperators)
		{
			return new MSC(From(value, lineseperators, cellseperators));
		}
	}
}
