/*
 * Merges the tweets of several per-user timelines into one list, optionally keeping only tweets
 * that contain a filter word. The constructor creates a TwitterDataUserManager for each user and
 * subscribes to its events, and Update and RefreshData pass the call on to every timeline. Each
 * completion or failure calls NotifyUpdates, which waits until no timeline is still updating,
 * rebuilds the list newest first, and raises OnUpdateCompleted, or raises OnUpdateFailed when this
 * call reports a failure and nothing was merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MonoTouch.Foundation;
namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	class TwitterDataUseUsersAsFilterManager : ITwitterDataSource
	{
		public event DidUpdateEventHandler OnUpdateCompleted;

		public event DidUpdateFailedEventHandler OnUpdateFailed;

		public List<ITweet> TimeLine
		{
			get
			{
				// Requests an update when nothing has been merged yet, but returns the field as it
				// is after the call; only NotifyUpdates assigns it.
				if (data == null)
					Update();
				return data;
			}
		}

		public List<ITweet> Tweets()
		{
			return TimeLine;
		}



		string[] filterWord;
		/// <summary>
		/// Rebuilt from scratch by each completed merge and null before the first one.
		/// </summary>
		List<ITweet> data;
		List<TwitterDataUserManager> timelines;

		public TwitterDataUseUsersAsFilterManager (string[] users, string[] filterWord, int resultsPerPage = 25)
		{
			this.filterWord = filterWord;
			// Each user gets a separate timeline with the same page size, 25 by default.
			timelines = users.Select(arg => new TwitterDataUserManager(arg, resultsPerPage)).ToList();
			foreach (var item in timelines)
			{
				item.OnUpdateCompleted += TimelineUpdateCompleted;
				item.OnUpdateFailed += TimelineUpdateFailed;
			}
		}

		public void TimelineUpdateCompleted(ITwitterDataSource timeline)
		{
			NotifyUpdates (false, null, null);
		}
		public void TimelineUpdateFailed(ITwitterDataSource timeline, object exceptionObject, IDataRequest request)
		{
			NotifyUpdates (true, exceptionObject, request);
		}
		// The timelines notify from their own threads: one at a time, so the last merge sees every timeline's tweets.
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void NotifyUpdates(bool updateFailed, object exceptionObject, IDataRequest request)
		{
			if (updateFailed) {
				string code = ((Exception)exceptionObject).Message;
				if(code == "Error: NameResolutionFailure")
					Log.Info ("DNS Error while updating twitter.");
				else
					Log.Error (string.Format ("Error while updating twitter: {0}", code));
			}

			// Returns while any timeline is still busy, so the merge and the event come from the
			// call made after the last running timeline reports.
			var update = timelines.FirstOrDefault (arg => arg.IsUpdateing);
			if (update != null) {
				return;
			}	


			data = new List<ITweet> ();
			foreach (var item in timelines) {
				if (item.TimeLineReference != null) {
					IEnumerable<Tweet> matchingList;
					// An empty filter array keeps every tweet of every timeline.
					if (filterWord.Length>0) {
						matchingList = item.TimeLineReference.Where (
							arg => 
						{
							if (string.IsNullOrEmpty(arg.Text))
								return false;
							// A word only matches when followed by a space or when it ends the
							// text; the match ignores case.
							var curWord = filterWord.FirstOrDefault(key=> arg.Text.IndexOf(key + " ", StringComparison.InvariantCultureIgnoreCase) >= 0 || arg.Text.EndsWith(key, StringComparison.InvariantCultureIgnoreCase));
							return curWord != null;
						}
						);
					} else {
						matchingList = item.TimeLineReference;
					}

					if (matchingList != null)
						data = data.Union (matchingList.Cast<ITweet>()).ToList ();
				}
			}

			// Example: one of three timelines fails while the other two supply 10 matching tweets,
			// so OnUpdateCompleted is raised with those 10; failure is reported only when the
			// merged list is empty.
			if (updateFailed && data.Count == 0) {
				// We failed, there is no data
				if (OnUpdateFailed != null) {
					OnUpdateFailed (this, exceptionObject, request);
				}
			} else {
				// We have data, or we failed but still have data
				data = data.OrderByDescending (arg => arg.Datum).ToList ();

				if (OnUpdateCompleted != null)
					OnUpdateCompleted (this);
			}
		}



		public void RefreshData()
		{	
			foreach (var item in timelines) {
				item.RefreshData();
			}

		}

		public void Update(bool forceUpdate = false)
		{
			foreach (var item in timelines) {
				item.Update(forceUpdate);
			}
		}
	}
}
