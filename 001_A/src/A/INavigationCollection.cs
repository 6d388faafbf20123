using System;
using System.Collections.Generic;

namespace A {
	/// <summary>
	/// Interface for Content that can be refreshed, and notifies the View of newly available content
	/// </summary>
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface INavigationCollection {
		/// <summary>
		/// Make this collection show the given object
		/// </summary>
		/// <param name="item">Page to show</param>
		void Show(Pelvedor.ApplicationItem item);

		/// <summary>
		/// Show a specified URL
		/// </summary>
		/// <param name="url"></param>
		void ShowUrl(FOL url);

		/// <summary>
		/// Show the previous page
		/// </summary>
		void ShowPrevious();

		/// <summary>
		/// Show the next page
		/// </summary>
		void ShowNext();

		/// <summary>
		/// Add a content item
		/// </summary>
		/// <param name="item"></param>
		void Add(VMN item);

		/// <summary>
		/// True if the content can be modified
		/// </summary>
		bool Allowed { get; set; }

		/// <summary>
		/// Resets the visit history to only contain the current application item
		/// </summary>
		void ResetHistory();

		/// <summary>
		/// Go back to the last URL that was set _before_ the current URL
		/// </summary>
		void GoBack();

		/// <summary>
		/// Application Items in the collection, includes the current application item, and preceeding URLs, as well preceeding queries
		/// </summary>
		List<VMN> Items { get; }

		/// <summary>
		/// Event raised when the Items collection has changed
		/// </summary>
		event Action ItemsChanged;
		/// <summary>
		/// ItemsAdded fires for a batch of items, and ItemAdded for a single item.
		/// </summary>
		event Action<IEnumerable<VMN>> ItemsAdded;
		event Action<VMN> ItemAdded;
	}
}
