/*
 * Builds a paged request for the comments on the object named by the widget's API_ID, asking for
 * newest first through the appended order=reverse_chronological parameter. An empty API_ID gives
 * an empty key and no request. Three static handlers, each created once and shared by every
 * request, work together. One tells the request whether another page exists, one builds the next
 * request from the paging.next link, and one hands back the comment list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using A;

namespace A
{
	/// <summary>
	/// Comments
	/// </summary>
	[DWAdapterId("FacebookComments", 0, "facebook comments")]
	[DataSourcePersistent(AllMembers = true)]
	internal sealed class LNL : CLF<DHL>
	{
		private static YHL<FacebookModel.RootObject<FacebookModel.Comment>, string>.IHL s_HasNextPage;
		private static YHL<FacebookModel.RootObject<FacebookModel.Comment>, string>.OHL s_GetNextPage;
		private static MHL<FacebookModel.RootObject<FacebookModel.Comment>, string, string>.HHL s_ParseDataAsList;

		public LNL()
		{
		}

		/// <summary>
		/// Gets the ops.
		/// </summary>
		/// <returns>The ops.</returns>
		protected override string WG(JAF widget)
		{
			return widget[DataSourceCustomProperties.API_ID] ?? string.Empty;
		}

		/// <summary>
		/// Gets the pipeline.
		/// </summary>
		/// <returns>The pipeline.</returns>
		protected override DHL AG(JAF widget)
		{
			if (string.IsNullOrEmpty(widget[DataSourceCustomProperties.API_ID]))
				return null;

			var url = string.Concat(PNL.RS.RS(string.Format("{0}/comments", widget[DataSourceCustomProperties.API_ID]), cursor: false), "&order=reverse_chronological");

			var request = new ZNL<FacebookModel.RootObject<FacebookModel.Comment>>(new QTF(url, url.GetHashCode().ToString(), "GET"), PNL.RS.hwv, PNL.RS);

			request.HasNextPage = s_HasNextPage ?? (s_HasNextPage = HasNextPage);

			request.GetNextPage = s_GetNextPage ?? (s_GetNextPage = NextPage);

			request.ParseDataAsListHandler = s_ParseDataAsList ?? (s_ParseDataAsList = ParseDataAsList);

			return request;

		}

		private static bool HasNextPage(FacebookModel.RootObject<FacebookModel.Comment> root, QTF request)
		{
			if (root == null || root.paging == null)
			{
				return false;
			}
			return !string.IsNullOrEmpty(root.paging.next);
		}

		/// <summary>
		/// This method expects HasNextPage to have returned true, because it reads root.paging.next
		/// without null checks; a null root or paging throws NullReferenceException.
		/// </summary>
		private static QTF NextPage(FacebookModel.RootObject<FacebookModel.Comment> root, QTF request)
		{
			return request.D(root.paging.next);
		}

		private static object ParseDataAsList(System.Type type, FacebookModel.RootObject<FacebookModel.Comment> root)
		{
			// A root without data yields an empty list rather than null, but the root itself must
			// not be null.
			if (root.data == null)
				return new List<FacebookModel.Comment>();

			return root.data ?? new List<FacebookModel.Comment>();
		}

	}
}
