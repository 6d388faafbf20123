/*
 * Declares screen navigation: close, navigate with an optional return callback, show a list of
 * options, and present modals.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A
{
	#region interface
	internal interface INavigationService

	{
		void Close();


		void Navigate(object target);


		void Navigate
    (
      object target,

      Action onReturned
    );


		/// <summary>
		/// onSelected defaults to null and cancelable to false, so a bare call passes no callback
		/// and a non-cancelable flag.
		/// </summary>
		void ShowOptions
    (
      string title,

      string message,

      string[] options,

      Action<int> onSelected = null,

      bool cancelable = false
    );


		void ShowModal(Pelvedor.ApplicationItem view);


		void ShowModal
    (
      Pelvedor.ApplicationItem view,

      ModalViewOptions options
    );


		void ShowModal(object target);


		void ShowModal
    (
      object target,

      ModalViewOptions options
    );
	} 
	#endregion
}
