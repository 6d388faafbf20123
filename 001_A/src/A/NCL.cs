namespace A {
	/// <summary>
	/// Delegate for the method to call on the main thread from background code.
	/// </summary>
	/// <param name="exceptionObject">An exception that occurred within the background thread, or null for no exception</param>
	internal delegate void BackgroundExceptionHandler(object exceptionObject);
}
