namespace Pelvedor
{
	/// <summary>
	/// The detail screen's name for ValueConverter.
	/// </summary>
	internal sealed class TypeConvert : ValueConverter
	{
		TypeConvert()
		{
		}
	}
}
