using System;

namespace A
{
	// FCD is Pelvedor.ICanLoadMoreData under the name of ECD (a BasePagingDataSource copy): HUD is HasMoreDataChanged,
	// YRJ HasMoreData and NRJ LoadMoreData, so an FCD is also an ICanLoadMoreData (as MCL, DBT).
	internal interface FCD : Pelvedor.ICanLoadMoreData
	{
		/// <summary>
		/// Raised when loading a page failed, so that paging stops until a later load succeeds.
		/// </summary>
		event EventHandler HUD;

		/// <summary>
		/// True while a next page can be loaded.
		/// </summary>
		bool YRJ { get; }

		/// <summary>
		/// Loads the next page.
		/// </summary>
		void NRJ();

		event EventHandler Pelvedor.ICanLoadMoreData.HasMoreDataChanged
		{
			add { HUD += value; }
			remove { HUD -= value; }
		}

		bool Pelvedor.ICanLoadMoreData.HasMoreData => YRJ;

		void Pelvedor.ICanLoadMoreData.LoadMoreData() => NRJ();
	}
}
