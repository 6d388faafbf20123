namespace A {
	/// <summary>
	/// Indicates the reason why the cover page is closed
	/// </summary>
	internal enum CoverPageCloseReason {
	    // Cancel was pressed
		Cancelled = 0,
		// Something was saved locally
		SavedLocally = 1,
		// Data was uploaded
		Uploaded = 2,
		// New data was added from the server
		NewData = 3
	}
}
