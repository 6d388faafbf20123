namespace A {
	/// <summary>
	/// Anything holding a request that can be read and replaced.
	/// </summary>
	internal interface WLI {
		QFI Request {
			get; set;
		}
	}
}
