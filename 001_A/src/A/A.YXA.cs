namespace A
{
	/// <summary>
	/// Methods to call when the app quits.
	/// </summary>
	internal interface IUnwireable
	{
		/// <summary>
		/// Detaches event handlers so that the objects can be released.
		/// </summary>
		void DoUnwireEvents();
	}
}
