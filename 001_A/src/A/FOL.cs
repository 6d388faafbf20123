namespace A
{
	/// <summary>
	/// Pelvedor.PropertyBag (a text dictionary that ignores the case of its keys) under the names that copies
	/// of the framework in this folder give its members: N adds a value and returns the bag (Add), or, given a
	/// text with line and cell separators, reads one (From); hqi is the empty bag.
	/// </summary>
	internal class FOL : Pelvedor.PropertyBag
	{
		internal static readonly FOL hqi = new FOL();

		public FOL()
		{
		}

		public FOL(Pelvedor.PropertyBag source)
			: base(source)
		{
		}

		internal FOL N(string key, object value)
		{
			Add(key, value);
			return this;
		}

		internal static FOL N(string value, string lineSeparators, string cellSeparators)
		{
			return new FOL(From(value, lineSeparators, cellSeparators));
		}
	}
}
