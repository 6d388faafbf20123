namespace A
{
	/// <summary>
	/// Do stuff with input - especially cross thread support.
	/// </summary>
	/// <param name="input">Input data.</param>
	internal delegate T CrossThreadFunc<T>(object input);
}
