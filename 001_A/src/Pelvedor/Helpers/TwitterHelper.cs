/*
 * Turns a widget item whose Widget is "twitter" into a timeline setup, by setting ControllerType,
 * CustomProperties and KeyValue and, when there are several sources, by creating child items.
 * DetermineTwitterView parses the "user", "hash" and "UseUsersAsFilter" values and hands the lists
 * to DetermineViews. DetermineViews picks one of four layouts and fills each item through
 * FillFilteredUsers, FillTimeline or FillHash.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;

namespace Pelvedor.Helpers
{
	static class TwitterHelper
	{
		internal static void DetermineTwitterView (ApplicationItem appitem)
		{
			if (appitem.Widget.ToLowerInvariant () != "twitter") {
				Log.Info("This appitem is not a Twitter widget");
				return;
			}

			if (appitem.Children.Count > 0)
				return; // Already filled in, maybe on a previous automapping

			List<string> Users;
			// The user value is URL-decoded and lower-cased. A value starting with "http" is taken
			// as a single profile link and reduced to one name; anything else is split into names.
			string user = HttpUtility.UrlDecode (appitem ["user"] ?? string.Empty).ToLower ();
			if (user.StartsWith ("http") || user.StartsWith ("https")) {
				Users = new List<string> {
					Validation.TryParseTwitterName (user)
				};
			} else {
				Users = SplitProperties (user);
			}
			List<string> HashTags = SplitProperties (appitem ["hash"] ?? string.Empty);

			bool useUsersAsFilter;
			Validation.TryParseBool (appitem ["UseUsersAsFilter"], out useUsersAsFilter);

			DetermineViews (appitem, Users, HashTags, useUsersAsFilter);
		}

		/// <summary>
		/// Gives an empty list when Validation.TryParseUserNames reports failure.
		/// </summary>
		static List<string> SplitProperties (string words)
		{
			string[] split;
			if (Validation.TryParseUserNames (words, out split)) {
				return split.ToList ();
			}
			return new List<string> ();
		}


		static void DetermineViews (ApplicationItem parent, List<string> Users, List<string> HashTags, bool UseUsersAsFilter)
		{
			if (UseUsersAsFilter) {
				// single timeline
				parent.ControllerType = typeof(HashTimeline);
				FillFilteredUsers (Users, HashTags, parent);
				return;
			}

			// Counts the sources: each user counts as one, and all hashtags together count as one.
			// Two users, or one user plus tags, give tabs of UserTimeline children plus one
			// HashTimeline child. One user without tags gives a single UserTimeline. No users and
			// no tags still gives a UserTimeline, filled with Users.GetOrDefault(0). No users with
			// tags gives a single HashTimeline without a caption.
			if (Users.Count() + (HashTags.Count == 0 ? 0 : 1) > 1) {
				parent.ControllerType = typeof(TabMenuHeader);

				foreach (string user in Users) {
					ApplicationItem timeline = parent.CreateChild (user, typeof(UserTimeline), true, null, null);
					FillTimeline (user, timeline);
				}

				if (HashTags.Count != 0) {
					ApplicationItem hashtags = parent.CreateChild (string.Empty, typeof(HashTimeline), true, null, null);
					FillHash (HashTags, hashtags, true);
				}
			} else if (Users.Count > 0 || HashTags.Count == 0) {
				parent.ControllerType = typeof(UserTimeline);
				FillTimeline (Users.GetOrDefault (0), parent);
			} else {
				parent.ControllerType = typeof(HashTimeline);
				FillHash (HashTags, parent, false);
			}
		}

		/// <summary>
		/// Filtered mode keeps a single timeline. It joins all users with commas, sets datasource
		/// "3" and weergave "11", and copies KeyValue back from the item's "user" value.
		/// </summary>
		static void FillFilteredUsers (List<string> users, List<string> HashTags, ApplicationItem timeline)
		{
			timeline.CustomProperties ["user"] = string.Join (",", users.ToArray ());
			timeline.CustomProperties ["datasource"] = "3";
			timeline.CustomProperties ["filter"] = string.Join (",", HashTags.Select (x => { return x.Contains ("#") ? x : "#" + x; }).ToArray ());
			timeline.CustomProperties ["weergave"] = "11";
			timeline.KeyValue = timeline ["user"];
		}

		static void FillTimeline (string user, ApplicationItem item)
		{
			item.CustomProperties ["user"] = user;
			item.CustomProperties ["datasource"] = "1";
			item.CustomProperties ["weergave"] = "10";
			item.KeyValue = user;
		}

		static void FillHash (List<string> hashTagsList, ApplicationItem hashtag, bool setCaption)
		{
			// A tag that contains '#' anywhere is kept as is; any other tag gets '#' in front. For
			// example "news" becomes "#news", while "a#b" is unchanged.
			var hashTags = hashTagsList.Select (x => { return x.Contains ("#") ? x : "#" + x; }).ToList ();
			  // Hack where setCaption=false. In case of 1 item, the item will get the caption specified
			  // This caption is only relevant in case of multisegment mode
			if (setCaption)
				hashtag.Caption = (hashTagsList.Count == 1) ? hashTags.First () : L.S["Buzz"];
			string filterValues = string.Join (",", hashTags.ToArray ());
			hashtag.CustomProperties ["user"] = filterValues;
			hashtag.CustomProperties ["filter"] = filterValues;
			hashtag.CustomProperties ["datasource"] = "2";
			hashtag.CustomProperties ["weergave"] = "11";
			hashtag.KeyValue = filterValues;
		}
	}
}
