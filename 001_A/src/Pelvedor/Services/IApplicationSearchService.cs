namespace Pelvedor.Services
{
	/// <summary>
	/// The app-wide search over the app's content. ATController asks it to update once the user has registered as
	/// an attendee, so that the attendees can be found; AppData.Services gives the registered one, or null when the
	/// app has none.
	/// </summary>
	internal interface IApplicationSearchService
	{
		/// <summary>
		/// Rebuilds what the search finds; force also renews what is still current.
		/// </summary>
		void Update(bool force);
	}
}
