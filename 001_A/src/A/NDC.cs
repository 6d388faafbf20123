using System;
using System.Collections.Generic;

namespace A {

	internal interface ISelectionHandler {
		void OnSelected(
		SCY selection
		);
	}

	internal interface IPageContainer {

		int Count {
			get;
		}
		int CurrentIndex {
			get;
			set;
		}

		/// <summary>
		/// The container defaults to null and the index defaults to -1.
		/// </summary>
		Android.Views.ViewGroup Reset(Android.Views.ViewGroup container = null, int index = -1);

		/// <summary>
		/// CreatePage, CreatePageContent and CreatePageControls each take a page index.
		/// </summary>
		Android.Views.ViewGroup CreatePage(int index);
		Android.Views.ViewGroup CreatePageContent(int index);

		List<Android.Views.ViewGroup> CreatePageControls(int index);
	}

	internal interface IViewRenderer : CPQ {
		/// <summary>
		/// The callback receives the rendered view and the activity. The second overload also
		/// passes a state object.
		/// </summary>
		void Render(Action<Android.Views.View, Android.App.Activity> callback, Android.App.Activity activity);
		void Render(Action<Android.Views.View, Android.App.Activity> callback, Android.App.Activity activity, object state);
	}

	internal interface ISearchBar {
		Android.Widget.LinearLayout Container { get; }
		Android.Widget.EditText Input { get; }
		Android.Widget.Button SearchButton { get; }
		/// <summary>
		/// Its signature matches the Android EditText TextChanged event, so it can be attached
		/// directly as a handler.
		/// </summary>
		void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e);
		void Clear();
	}

	internal interface INavigationService {
		void GoBack();
		void Navigate(object target);
		void Navigate(object target, Action completed);
		/// <summary>
		/// The callback receives an int. callback defaults to null and cancelable defaults to
		/// false.
		/// </summary>
		void ShowDialog(string title, string message, string[] buttons, Action<int> callback = null, bool cancelable = false);
		void ShowModal(HPY page);
		void ShowModal(HPY page, Pelvedor.Services.ModalViewOptions options);
		/// <summary>
		/// Navigation and modal targets are accepted as object or as HPY pages.
		/// </summary>
		void ShowModal(object target);
		void ShowModal(object target, Pelvedor.Services.ModalViewOptions options);
	}
}
