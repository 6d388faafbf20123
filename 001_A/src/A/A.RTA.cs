using System.Collections.Generic;

#region using

#endregion


namespace A
{
	/// <summary>
	/// Represents a parser for loading e.g. a RSS feed.
	/// </summary>
	/// <typeparam name="T">The type of each entry read.</typeparam>
	[Pelvedor.Preserve(AllMembers=true)]
	internal interface IFeedParser<T> where T:IGalleryItem
	{
		/// <summary>
		/// Entries read by the most recent Load call.
		/// </summary>
		List<T> Items { get; }
		void Load();

		#pragma warning disable
		/// <summary>
		/// Warnings are suppressed because implementers may declare these events without raising
		/// them.
		/// </summary>
		event RefreshHandler Refreshed;
		event ErrorHandler Failed;
		#pragma warning restore
	}
}
