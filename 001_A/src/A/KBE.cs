namespace A
{
	/// <summary>
	/// The property bag under the names that A/EQW (the live chat copy) gives it: a <see cref="Pelvedor.PropertyBag"/>
	/// whose Add is named W, whose From (text split into lines and cells) is the static W, and whose ToCsv is V,
	/// so that a bag written with V is read back with W and the same separators.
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
