namespace Pelvedor
{
	/// <summary>
	/// How a widget sizes its view. A widget registered with a size type takes it as its display
	/// id: RatioBased is display 0, as the other registrations of the same screens use.
	/// </summary>
	internal enum SizeType
	{
		RatioBased = 0
	}
}
