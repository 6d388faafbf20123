using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// A data source that loads further pages, as WBT (a BasePagingDataSource copy), WebserviceDataModel and their users
	/// (MQJ, FFJ, MediaFotoController) name it: <see cref="Pelvedor.ICanLoadMoreData"/> with its members renamed (KLJ the
	/// change of HasMoreData, NKT HasMoreData, KKT LoadMoreData). Each DBT is an ICanLoadMoreData: the framework's
	/// members hand on to the renamed ones.
	/// </summary>
	internal interface DBT : ICanLoadMoreData
	{
		event EventHandler KLJ;

		bool NKT { get; }

		void KKT();

		event EventHandler ICanLoadMoreData.HasMoreDataChanged
		{
			add { KLJ += value; }
			remove { KLJ -= value; }
		}

		bool ICanLoadMoreData.HasMoreData
		{
			get { return NKT; }
		}

		void ICanLoadMoreData.LoadMoreData()
		{
			KKT();
		}
	}
}
