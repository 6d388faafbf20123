namespace Pelvedor.Services
{
	/// <summary>
	/// The kind of app (an app definition's "AppType"). Definitions without the column are web
	/// based; the kinds between NotSpecified and WebBased hide the web-only widgets.
	/// </summary>
	internal enum DrawingAppType
	{
		NotSpecified = 0,
		WebBased = 3
	}
}
