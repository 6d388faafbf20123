using System;
using System.Collections.Generic;
namespace A {

	internal enum DisplayMode : int {
		Value0 = 0, Value1 = 1, Value2 = 2
	}

	/// <summary>
	/// The content can be set from a view, from a view with layout params, or from a resource id.
	/// </summary>
	internal interface ISlidingMenuHost {

		void SetContent(Android.Views.View view, Android.Views.ViewGroup.LayoutParams layoutParams);
		void SetContent(Android.Views.View view);
		void SetContent(int resourceId);

		Pelvedor.SlidingMenu GetSlidingMenu();
		void Toggle();
		void ShowMenu();
		void ShowContent();
		void DisableSliding();
		void SetTouchEnabled(bool enabled);
	}

	internal interface IDataController {

		/// <summary>
		/// The Request and DataObject properties can both be replaced.
		/// </summary>
		UIO Request{ get;set;}
		object DataObject{get;set;}

		bool CanRefresh{get;}
		DateTime LastRefresh{get;}

		event AKY Refreshed;
		event RefreshFailedHandler RefreshFailed;
		event Action RefreshStarted;
		event Action RefreshCompleted;
		/// <summary>
		/// force defaults to false.
		/// </summary>
		void Refresh(bool force = false);
		/// <summary>
		/// Uses the try pattern, returning the items through an out parameter.
		/// </summary>
		bool TryGetItems<T>(out IList<T> items);
	}
}
