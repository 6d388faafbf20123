using Android.Support.V7.Widget;

namespace A {
	/// <summary>
	/// Allows clients to handle some of the setup of an interactions with
	/// an item
	/// </summary>
	internal interface IRecyclerViewSetup {

		/// <summary>
		/// Sets the layout manager prior to a call to
		/// RecyclerView::SetLayoutManager.
		/// </summary>
		void PrepareLayoutManager();

		/// <summary>
		/// Perform layout that's specific to the layout manager
		/// </summary>
		void PerformLayout();

		/// <summary>
		/// Configures item handling once the layout is done.
		/// </summary>
		void ConfigureItems();
	}
}
