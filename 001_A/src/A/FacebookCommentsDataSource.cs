/*
 * Turns one settings entry into a paged request for comments on a Facebook object. AZY returns
 * that entry, and TZY builds a FacebookRequest from it with the shared FacebookDataSource
 * instance's graph URL builder, cache and session. The three static handlers tell the request how
 * to detect, fetch and parse further pages.
 */
using System;
using System.Collections.Generic;
namespace A
{
	[A.EPO(AllMembers = true)]
	[EFO("FacebookComments", 0, "facebook comments")]
	internal sealed class FacebookCommentsDataSource : SYO<YKY>
	{
		/// <summary>
		/// Each handler delegate is created on first use and kept in its static field, so every
		/// request built here reuses the same three instances.
		/// </summary>
		private static BKY<FacebookModel.RootObject<FacebookModel.Comment>, string>.CKY hasNextPageHandler;
		private static BKY<FacebookModel.RootObject<FacebookModel.Comment>, string>.UKY nextPageHandler;
		private static EKY<FacebookModel.RootObject<FacebookModel.Comment>, string, string>.RKY parseHandler;
		public FacebookCommentsDataSource()
		{
		}
		protected override string AZY(HPY settings)
		{
			string text;
			// A missing setting yields an empty string rather than null.
			if ((text = settings[SWQ.Y(192235)]) == null)
			{
				text = string.Empty;
			}
			return text;
		}
		protected override YKY TZY(HPY settings)
		{
			// With no object id configured, no request is made and null is returned.
			if (string.IsNullOrEmpty(settings[SWQ.Y(192235)]))
			{
				return null;
			}
			string text = string.Concat(new string[]
			{
				FacebookDataSource.Instance.BuildGraphUrl(string.Format(SWQ.Y(496556), settings[SWQ.Y(192235)]), false),
				SWQ.Y(496581)
			});
			// The cache key is the URL's string hash code, so requests for the same URL share one
			// key.
			FacebookRequest<FacebookModel.RootObject<FacebookModel.Comment>> request = new FacebookRequest<FacebookModel.RootObject<FacebookModel.Comment>>(new UIO(text, text.GetHashCode().ToString(), SWQ.Y(496640), null, null), FacebookDataSource.Instance.DataCache, FacebookDataSource.Session);
			BKY<FacebookModel.RootObject<FacebookModel.Comment>, string>.CKY hasNext;
			if ((hasNext = FacebookCommentsDataSource.hasNextPageHandler) == null)
			{
				hasNext = (FacebookCommentsDataSource.hasNextPageHandler = new BKY<FacebookModel.RootObject<FacebookModel.Comment>, string>.CKY(FacebookCommentsDataSource.HasMorePages));
			}
			request.HasNextPage = hasNext;
			BKY<FacebookModel.RootObject<FacebookModel.Comment>, string>.UKY nextPage;
			if ((nextPage = FacebookCommentsDataSource.nextPageHandler) == null)
			{
				nextPage = (FacebookCommentsDataSource.nextPageHandler = new BKY<FacebookModel.RootObject<FacebookModel.Comment>, string>.UKY(FacebookCommentsDataSource.GetNextPageRequest));
			}
			request.GetNextPage = nextPage;
			EKY<FacebookModel.RootObject<FacebookModel.Comment>, string, string>.RKY parse;
			if ((parse = FacebookCommentsDataSource.parseHandler) == null)
			{
				parse = (FacebookCommentsDataSource.parseHandler = new EKY<FacebookModel.RootObject<FacebookModel.Comment>, string, string>.RKY(FacebookCommentsDataSource.ParseComments));
			}
			request.ParseDataAsListHandler = parse;
			return request;
		}
		private static bool HasMorePages(FacebookModel.RootObject<FacebookModel.Comment> root, UIO request)
		{
			// True only when the response has paging with a non-empty next link; a null root or
			// missing paging gives false.
			return root != null && root.paging != null && !string.IsNullOrEmpty(root.paging.next);
		}
		private static UIO GetNextPageRequest(FacebookModel.RootObject<FacebookModel.Comment> root, UIO request)
		{
			// Reads root.paging without a null check, so it needs a root for which HasMorePages
			// returned true.
			return request.R(root.paging.next);
		}
		private static object ParseComments(Type type, FacebookModel.RootObject<FacebookModel.Comment> root)
		{
			// The type argument is not read; a missing data list becomes a new empty list, so
			// callers get a list instead of null.
			if (root.data == null)
			{
				return new List<FacebookModel.Comment>();
			}
			return root.data ?? new List<FacebookModel.Comment>();
		}
	}
}
