namespace A {
	/// <summary>
	/// Delegate for the method to call on the main thread from background code.
	/// </summary>
	internal delegate void ContentLoadedHandler();
}
