/*
 * Lists message categories the user can subscribe to for notifications. Before the cache loads, it
 * embeds a push-notification child controller as the list header, drops items with an empty Id or
 * blank name, and orders the rest by name. Each row shows a tinted checkmark when the item is
 * subscribed. Tapping a row toggles the subscription through the application on a background task
 * and then redraws that row's checkmark on the main thread. Subscription state is read from the
 * item's "isSubscribed" value, falling back to "IsSubscribed", and a successful toggle writes
 * "isSubscribed".
 */
using System;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace Pelvedor.Android.Controllers
{
	[Widget ("MessagesCategories")]
	[WidgetGuid ("86142FF4-B586-4E75-8980-CE086B18927C")]
	internal sealed class MessagesCategoryController : ModelListController<CMSListContent>
	{
		public MessagesCategoryController ()
		{
			ControllerName = "AM:Translate([Categories])";
		}

		public MessagesCategoryController (IntPtr p, JniHandleOwnership o) : base (p, o)
		{
		}

		/// <summary>
		/// Row markup: a name label plus a 13x13 image named "checkbox", the name that
		/// OnCreateControlRow and OnOpenListController look up.
		/// </summary>
		internal const string HeaderLayout = "<container direction=\"horizontal\" margin=\"3,10,3,10\">  <label field=\"name\" fontSize=\"15\" bold=\"true\" textColor=\"title\" height=\"34\" />  <image width=\"13\" height=\"13\" name=\"checkbox\" padding=\"0,0,0,5\" gravity=\"right\" /></container>";

		internal const string DataSourceLayout = "<container direction=\"vertical\" margin=\"10\">  <label name=\"lblHeaderText\" value=\"AM:Translate([Select one or more categories that you find interesting and would like to receive notifications about.])\" textColor=\"body\" height=\"wrap_content\" /></container>";

		internal const string NoSubscriptionsText = "There are no additional subscriptions available";

		protected override void OnBeforeCacheLoad ()
		{
			base.OnBeforeCacheLoad ();

			this.EmptyText = Translate.D ["ModelListController"];

			// Uses AbsListView.LayoutParams, the type a ListView expects for header views, at full
			// width and wrapping height.
			var header = new FrameLayout (this.Context) {
				LayoutParameters = new AbsListView.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
			};

			// Loads the push-notification widget into the header frame and initializes it only if
			// it was created.
			LoadChildController (PushNotificationWidgetGuid, header, c => {
				if (c != null)
					c.Initialize (new object (), false);
			});

			this.SuperListView.AddHeaderView (header);
			CheckSubscriptionValues ();

			this.ShowLoadingAsync<CMSListContent> (null, false).ConfigureAwait (false);
		}

		public override void OnResume ()
		{
			base.OnResume ();
		}

		protected override void OnCreateControlRow (int position, ListController<CMSListContent> lvc, CMSListContent data)
		{
			base.OnCreateControlRow (position, lvc, data);
			// A null drawable clears the image, so unsubscribed rows show no checkmark.
			Drawable selectedDrawable = this.IsSubscribed (data) ? IconDrawable.Tinted (ApplicationItem.R, Resource.Drawable.ic_checkmark, ApplicationItem.R.SubscriptColor.ToArgb ()) : null;

			var imgCheckbox = lvc.SuperView.FindById<DWImageView> ("checkbox");
			imgCheckbox.SetImageDrawable (selectedDrawable);
		}

		protected override async void OnOpenListController (ListController<CMSListContent> lvc)
		{
			base.OnOpenListController (lvc);

			// Waits for the background toggle before redrawing; on failure the saved value is
			// unchanged, so the checkmark stays as it was.
			await this.SetSubscriptionStatus (lvc.DataObject);

			#pragma warning disable 4014
			MainThread.Execute (() => {
				var selectedDrawable = this.IsSubscribed (lvc.DataObject) ? IconDrawable.Tinted (ApplicationItem.R, Resource.Drawable.ic_checkmark, ApplicationItem.R.SubscriptColor.ToArgb ()) : null;
				var imgCheckbox = lvc.SuperView.FindById<DWImageView> ("checkbox");
				imgCheckbox.SetImageDrawable (selectedDrawable);
			});
			#pragma warning restore 4014
		}

		internal string PushNotificationWidget
		{
			get
			{
				// Falls back to the translated "MessagesController" text when there is no
				// application info or push widget, and passes the same text as Str's fallback.
				var app = Application.Instance.CurrentApplicationInfo;
				if (app == null || app.PushNotificationWidget == null)
					return Translate.D ["MessagesController"];
				return app.PushNotificationWidget ["name"].Str (Translate.D ["MessagesController"]);
			}
		}

		internal string PushNotificationWidgetGuid
		{
			get
			{
				// Same pattern as PushNotificationWidget, with a fixed widget GUID as the
				// fallback.
				var app = Application.Instance.CurrentApplicationInfo;
				if (app == null || app.PushNotificationWidget == null)
					return "145C4F01-413F-4350-9FE1-2EF0B1E1BA40";
				return app.PushNotificationWidget ["widgetID"].Str ("145C4F01-413F-4350-9FE1-2EF0B1E1BA40");
			}
		}

		protected void CheckSubscriptionValues ()
		{
			// For example, an item with Guid.Empty or a name of "  " is filtered out.
			FilterExpression = m => m.Id != Guid.Empty && !string.IsNullOrWhiteSpace (m.Name);
			this.AddComparison (new ModelListComparisonArgument<CMSListContent> (ComparisonType.Order, d => d.Name));
		}

		protected bool IsSubscribed (CMSListContent list)
		{
			Logger.Verb (StringTable.Get (195207), list);
			// The lowercase key is checked first because that is what SetSubscriptionStatus
			// writes; "IsSubscribed" is used only when it is absent.
			object isSubscribed = list.GetValue ("isSubscribed");
			if (isSubscribed != null)
				return isSubscribed.ToBool ();
			return list.GetValue ("IsSubscribed").ToBool ();
		}

		protected Task<bool> SetSubscriptionStatus (CMSListContent list)
		{
			Logger.Verb (StringTable.Get (195207), list);
			// A true result saves the opposite state and returns true; a false result falls to
			// default, breaks out, shows the failure alert and returns false.
			return Task.Run (async () => {
				if (this.IsSubscribed (list)) {
					switch (await Application.Instance.UnsubscribeFromCMSContent (list.Id)) {
						default: // Not successful
						break;
						case true: // Success
						list.SaveValue ("isSubscribed", "False");
						return true;
					}
				} else {
					switch (await Application.Instance.SubscribeToCMSContent (list.Id)) {
						default: // Not successful
						break;
						case true: // Success
						list.SaveValue ("isSubscribed", "True");
						return true;
					}
				}

				// On failure
				this.ShowAlert (Translate.D ["Error"], Translate.D ["MessageCategories_Failed_To_Subscribe"],
					new[] { Translate.D ["OK"] }, null);
				return false;
			});
		}
	}
}
