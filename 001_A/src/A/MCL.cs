using System;

namespace A
{
	// MCL is Pelvedor.ICanLoadMoreData under the name of the paged copies (SCL, ONL, THN): GKL is HasMoreDataChanged,
	// LTN HasMoreData and NTN LoadMoreData, so an MCL is also an ICanLoadMoreData.
	internal interface MCL : Pelvedor.ICanLoadMoreData
	{
		/// <summary>
		/// Raised when loading a page failed, so that paging stops until a later load succeeds.
		/// </summary>
		event EventHandler GKL;

		/// <summary>
		/// True while a next page can be loaded.
		/// </summary>
		bool LTN { get; }

		/// <summary>
		/// Loads the next page.
		/// </summary>
		void NTN();

		event EventHandler Pelvedor.ICanLoadMoreData.HasMoreDataChanged
		{
			add { GKL += value; }
			remove { GKL -= value; }
		}

		bool Pelvedor.ICanLoadMoreData.HasMoreData => LTN;

		void Pelvedor.ICanLoadMoreData.LoadMoreData() => NTN();
	}
}
