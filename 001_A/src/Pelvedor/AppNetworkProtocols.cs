namespace Pelvedor
{
	/// <summary>
	/// Data source ids of the music ("Muziek") widget's sources; CMS is 1 and SoundCloud 2
	/// (DLDataConnector).
	/// </summary>
	internal static class AppNetworkProtocols
	{
		internal const int AudioRSS = 3;
	}
}
