namespace A {
	/// <summary>
	/// A download request as seen by query failure handlers, giving the target file and the
	/// requested url.
	/// </summary>
	internal interface IDownloadRequest {
		/// <summary>
		/// Local file the download is written to.
		/// </summary>
		string OutputPath { get; }

		// The requested url
		string Url { get; set; }
	}
}
