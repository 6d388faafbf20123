namespace Pelvedor
{
	/// <summary>
	/// Add of <see cref="ArgumentStore"/> under the name U that the copies give it.
	/// </summary>
	internal partial class ArgumentStore
	{
		internal ArgumentStore U(string key, object value)
		{
			return Add(key, value);
		}
	}
}
