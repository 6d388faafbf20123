namespace A
{
	/// <summary>
	/// Handles a download event, given its CompletedEventArgs.
	/// </summary>
	internal delegate void DownloadEventHandler(Pelvedor.CompletedEventArgs e);
}
