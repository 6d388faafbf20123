/*
 * Shows a list of tweets for the words in the item's "user" setting, or only an empty message when
 * that setting is blank. ActivityDidWire decides whether a data source exists. OnShow subscribes
 * to its completed and failed events, starts a data task with the busy view shown, and requests an
 * update. Setup loads the merged tweets into the list, and DataManagerUpdateFailed picks the empty
 * text or reports the error; both end the data task. OnHide removes the handlers, and tapping a
 * row opens a detail child that carries the tapped tweet and the whole list.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.Webkit;
using Android.OS;
using Android.Text;
using Object = Java.Lang.Object;

namespace Pelvedor
{
	class HashTimeline : BaseList<ITweet, LinearLayout, HashTweetViewHolder>
	{
		/// <summary>
		/// Stays null when no words are set; every method that uses it checks for null first and
		/// otherwise falls back to base behavior or does nothing.
		/// </summary>
		ITwitterDataSource _DataSource;
		/// <summary>
		/// Created on the first tap and reused afterwards, so later taps overwrite this child's
		/// arguments instead of adding another child.
		/// </summary>
		ApplicationItem _ChildAppItem;

		public HashTimeline (IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}
		public HashTimeline () : base(Resource.Layout.WallMessageView_7f0a004e, Resource.Id.pageContainerList, Resource.Layout.AMListCell_7f0a0088, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.empty_view_7f0801d0)
		{
            // A null or empty icon becomes an empty string, so the list never receives null as an
            // image URL.
            GetImage = item => { return string.IsNullOrEmpty(item.UserIcon) ? string.Empty : item.UserIcon; };
		}
		protected override void ActivityDidWire ()
		{
			base.ActivityDidWire ();

			// A missing or whitespace-only value trims to empty and counts as unset: the empty
			// text is shown and no data source is created.
			var filterWords = (this.ApplicationItem ["user"] ?? string.Empty).Trim();
			if(String.IsNullOrEmpty(filterWords))
			{
				EmptyText = L.S["No buzzwords have been specified."];
				return;
			}
			_DataSource = DataConnectors.GetDataSource<ITwitterDataSource>("Twitter", this.ApplicationItem);
		}

		public override void OnShow ()
		{
			base.OnShow ();
			// Handlers are added on every show and removed in OnHide; without the removal each
			// reshow would add another subscription and Setup would run once per subscription.
			if (_DataSource != null) {
				ShowEmptyView ();
				_DataSource.OnUpdateCompleted += Setup;
                _DataSource.OnUpdateFailed += DataManagerUpdateFailed;

				// The task is started before Update so that the DataTaskCompleted call in Setup or
				// DataManagerUpdateFailed closes a task that is already open.
				DataTaskStarted ();
            	ShowBusyView ();
				_DataSource.Update ();
			}
		}
		public override void OnHide ()
		{
			base.OnHide ();
			if (_DataSource != null) {
				_DataSource.OnUpdateCompleted -= Setup;
				_DataSource.OnUpdateFailed -= DataManagerUpdateFailed;
			}
		}

		public override void RefreshData ()
		{
			if (_DataSource != null) {
				// Forces a new fetch; its result arrives through the handlers attached in OnShow,
				// so it only reaches the list while the page is shown.
				_DataSource.Update (true);
			} else {
				base.RefreshData ();
			}
		}

        internal override void HandleDataTaskCompleted()
        {
            base.HandleDataTaskCompleted();
            // Pull to refresh is switched on only after a successful load and switched off again
            // after a failure.
            this.PullToRefreshEnabled = true;
            HideBusyView();
        }

        internal override void HandleDataTaskFailed()
        {
            base.HandleDataTaskFailed();
            this.PullToRefreshEnabled = false;
        }

        protected override void ItemClick (HashTweetViewHolder view)
		{
			if (_ChildAppItem == null) {
				_ChildAppItem = ApplicationItem.CreateChild (L.S ["Tweet"], typeof(TwitterDetail), true);
			}
			var tweet = view.DataObject;
			if (tweet != null) {
					// TwitterDetail reads "Tweet" in OnCreate and pages through "Tweets" as its
					// collection.
					_ChildAppItem.Arguments ["Tweet"] = tweet;
					_ChildAppItem.Arguments ["Tweets"] = _DataSource.Tweets ();
					_ChildAppItem.SetSelectedObject (tweet);
					ShowChild (_ChildAppItem);
			} 
		}		
		void Setup (ITwitterDataSource sender)	
		{

			// Replaces the rows with the source's current tweets; the empty text is set
			// afterwards, so an empty result reads "There are no tweets.".
			SetDataSource (_DataSource.Tweets ());
			this.DataTaskCompleted ();
            EmptyText = L.S["There are no tweets."];	
		}

        void DataManagerUpdateFailed(ITwitterDataSource sender, object exceptionObject, IDataRequest request)
        {
			var exception = exceptionObject as Exception;
			if (exception != null && exception.Message == "Error: NameResolutionFailure")
				Log.Info ("DNS Error, twitter update failed.");
			else
				Log.Warning ("twitter update failed\n{0}", exceptionObject);
			
			// An empty list is supplied only when none exists yet, so tweets from an earlier
			// successful update stay on screen after a failure.
			if (this.Data == null) {
				SetDataSource (new List<ITweet>());
			}
			this.DataTaskCompleted ();
            //if we don't get any data take off the loader
            var webError = exceptionObject as WebException;
			// A web error with a 400 response or with no response at all shows the no-tweets text,
			// other status codes leave the text as it is, and non-web exceptions go to
			// HandleError.
			if (webError != null) {
				// no hashtags / invalid hashtags removed from hashtags
				// brings 400 response
				if (webError.Response != null)
				{
					if ((webError.Response as HttpWebResponse).StatusCode == HttpStatusCode.BadRequest)
						EmptyText = L.S["There are no tweets."];
				}
				else
					EmptyText = L.S["There are no tweets."];
            } else {
				HandleError("Updating hash twitter failed: " + ((exceptionObject as Exception)?.ToString() ?? string.Empty), false);
            }
        }

        protected override void DrawCell (int position, HashTweetViewHolder view, ITweet item)
		{
			base.DrawCell (position, view, item);	

			view.SetData(item.UserNameLabel ?? string.Empty, "@" + item.UserRealNameLabel ?? string.Empty, item.Text, item.Datum.ParseDate(), item);
		}
		public override void ApplyTheme ()
		{
			base.ApplyTheme ();

			// The empty view can be null; when it exists, it takes the item style's font, body
			// color and cell background color.
			var empty = EmptyView;
			if(empty != null)
			{
				empty.SetFont(this.ApplicationItem.Style, string.Empty);
				empty.SetTextColor(ApplicationItem.Style.BodyColor);
				empty.SetBackgroundColor(ApplicationItem.Style.Colors["CellBackgroundColor"]);
			}			

		}
	}
}
