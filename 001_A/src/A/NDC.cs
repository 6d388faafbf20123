/*
 * Declares a handler notified with an SCY selection, and a renderer extending CPQ that calls back
 * with an Android view and activity. The renderer can optionally pass a state object.
 */
using System;
using System.Collections.Generic;

namespace A {

	internal interface ISelectionHandler {
		void OnSelected(
		SCY selection
		);
	}


	internal interface IViewRenderer : CPQ {
		void Render(Action<Android.Views.View, Android.App.Activity> callback, Android.App.Activity activity);
		void Render(Action<Android.Views.View, Android.App.Activity> callback, Android.App.Activity activity, object state);
	}


}
