namespace A
{
	/// <summary>
	/// The property bag under the names that A/EQW (the live chat copy) gives it: a <see cref="Pelvedor.PropertyBag"/>
	/// whose Add is named W and whose From (text split into lines and cells) is the static W.
	/// </summary>
	internal class KBE : Pelvedor.PropertyBag
	{
		public KBE()
		{
		}

		public KBE(Pelvedor.PropertyBag src) : base(src)
		{
		}

		internal KBE W(string key, object value)
		{
			Add(key, value);
			return this;
		}

		internal static KBE W(string value, string lineseperators, string cellseperators)
		{
			return new KBE(From(value, lineseperators, cellseperators));
		}
	}
}
