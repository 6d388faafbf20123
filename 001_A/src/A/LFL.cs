namespace A {
	/// <summary>
	/// Event trigger definition for an event that allows passing a sender
	/// </summary>
	internal delegate void QueryCompletedHandler(IQuery sender);
}
