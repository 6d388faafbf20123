namespace A
{
	/// <summary>
	/// Handler for the serialization.
	/// </summary>
	internal delegate byte[] SerializeHandler<T>(T input);
}
