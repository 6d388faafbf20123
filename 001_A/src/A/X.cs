/*
 * Declares a data controller that holds a network request and a data object, and exposes refresh
 * state, refresh events, an optionally forced refresh and typed item retrieval.
 */
using System;
using System.Collections.Generic;
namespace A {



	internal interface IDataController {

		Pelvedor.NetworkRequest Request{ get;set;}
		object DataObject{get;set;}

		bool CanRefresh{get;}
		DateTime LastRefresh{get;}

		event A.DataChangedHandler Refreshed;
		event RefreshFailedHandler RefreshFailed;
		event Action RefreshStarted;
		event Action RefreshCompleted;
		void Refresh(bool force = false);
		/// <summary>
		/// The bool result reports success, and items must be assigned on every path because it is
		/// an out parameter.
		/// </summary>
		bool TryGetItems<T>(out IList<T> items);
	}
}
