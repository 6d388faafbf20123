namespace Pelvedor
{
	/// <summary>
	/// The HTTP method of a signed Twitter request; the name is the method text.
	/// </summary>
	internal enum HTTPVerb
	{
		GET,
		POST,
		DELETE,
		PUT,
		PATCH,
		HEAD
	}
}
