/*
 * Declares showing, hiding and restoring notifications, each addressed by a Guid.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Pelvedor.Helpers;
using Android.Runtime;
using Uri = Android.Net.Uri;
using Android.Support.V4.Content;

namespace A
{
	#region interface
  internal interface INotificationPresenter
	{
		void Show(Guid id, string title, string message, DateTime date, string url, Pelvedor.ArgumentStore color);

    /// <summary>
    /// This overload takes date before message and an EntryKind instead of a url. The types differ,
    /// so a swapped date and message fails to compile.
    /// </summary>
    void Show(Guid id, string title, DateTime date, string message, Pelvedor.ArgumentStore color, EntryKind kind = EntryKind.Default);

    void Hide(Guid id);

    void Restore(Bundle state, bool animated);
	} 
	#endregion
}
