namespace Pelvedor
{
	/// <summary>
	/// Add of <see cref="ArgumentStore"/> under the name U that the copies give it.
	/// </summary>
	internal partial class ArgumentStore
	{
	}
}
