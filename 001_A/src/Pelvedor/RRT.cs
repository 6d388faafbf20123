namespace Pelvedor
{
	/// <summary>
	/// An empty piece of <see cref="ArgumentStore"/>: the copies' name U for its Add is now written Add.
	/// </summary>
	internal partial class ArgumentStore
	{
	}
}
