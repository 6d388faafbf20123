/*
 * Declares a refreshable data source tied to a request, holding a data object and its update time,
 * signalling loading and results through events, and offering typed list extraction.
 */
using System;
using System.Collections.Generic;
using Pelvedor;


namespace A
{
	internal interface IDataSource
	{
		KKQ Request { get; set; }

		object DataObject { get; set; }

		bool CanRefresh { get; }

		DateTime LastUpdated { get; }

		#pragma warning disable
		event OEA Refreshed;
		event ErrorHandler Failed;
		#pragma warning restore
		event Action LoadingStarted;
		event Action LoadingFinished;
		void Refresh (bool force = false);
		bool TryGetList<T>(out IList<T> items);
		
	}
}
