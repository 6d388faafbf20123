namespace Pelvedor.Editor
{
	/// <summary>
	/// The values of a web screen's "CacheBehaviour" setting; Permanently (1) keeps the page's web view.
	/// </summary>
	internal enum CacheModes
	{
		Permanently = 1
	}
}
