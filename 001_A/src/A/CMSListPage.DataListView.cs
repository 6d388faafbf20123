/*
 * Gives scripts read and write access to the page's filter expression and read access to the
 * records its data list currently shows. Also holds the page's smaller handlers for favorite
 * forwarding, event wiring and refreshes. GetScriptDataList flattens the provider's grouped
 * content into one list. RefreshAndWait blocks its caller until the provider reports new contents,
 * reports them unavailable, or thirty seconds pass.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Widget;
using Pelvedor;

namespace A
{
	partial class CMSListPage
	{
		#region Data columns

		/// <summary>
		/// Pairs with SetScriptFilter through the same item key, so a change to the key must be
		/// made in both.
		/// </summary>
		[ScriptProperty("Filter", false)]
		internal static string GetScriptFilter(AppItem item)
		{
			Guard.NotNull("item", item);

			return item["CmsFilterExpression"];
		}

		[ScriptProperty("Filter", true)]
		internal static void SetScriptFilter(AppItem item, string value)
		{
			Guard.NotNull("item", item);
			item["CmsFilterExpression"] = value;
		}

		#endregion

		#region Data rows

		/// <summary>
		/// Gives scripts the records currently shown by the data list.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		[ScriptAlias("DataList")]
		[ScriptProperty("DataList", false)]
		internal static ContentSet GetScriptDataList(AppItem item)
		{
			Guard.NotNull("item", item);

			var provider = Pelvedor.Widgets.DataList.DLExtensions.GetDataProvider(item);

			// Returns null, not an empty set, when there is no provider, no grouping or no
			// content.
			if (provider != null)
			{
				var groupings = provider.GetGroupedContent();
				if (groupings != null)
				{
					var content = provider.Content;
					if (content != null)
					{
						// Groups are joined in their own order, so groups A {a1, a2} and B {b1}
						// give a1, a2, b1.
						var records = groupings.SelectMany(i => i.ToList()).ToList();
						return ItemFactory.WithContent(content, records);
					}
				}
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Passes a changed favorite on to the views.
		/// </summary>
		/// <param name="content"></param>
		internal override void OnFavoriteChanged(object content)
		{
			// Forwards only while editing is enabled and the content is a list record. Anything
			// else is dropped.
			if (IsEditingEnabled == false || !(content is Pelvedor.CMSListContent))
				return;

			using (var c = _views.GetEnumerator())
			{
				while (c.MoveNext())
				{
					var controller = c.Current;
					if (controller is ISendsCmsContentEditingEvents)
					{
						(controller as ISendsCmsContentEditingEvents).TriggerFavoriteChanged(content as Pelvedor.CMSListContent);
					}
				}
			}
		}

		#region Delegates

		private void UnsubscribeToolbarButton(ImageButton sender)
		{
			sender.Click -= OnViewSwitchClicked;
		}

		void SubscribeCrudContainer(CrudContainer sender)
		{
			sender.CrudCompleted += OnCrudCompleted;
		}

		void UnsubscribeCrudContainer(CrudContainer sender)
		{
			sender.CrudCompleted -= OnCrudCompleted;
		}

		private void SetTemplate(string template)
		{
			this[StringTable.Get(17423)] = template;
		}

		private void OnDeactivated(object sender, EventArgs e)
		{
			_wasDeactivated = true;
		}

		private void RefreshData()
		{
			DataProvider.Refresh(true);
		}

		private void RefreshAndWait()
		{
			var done = new ManualResetEvent(false);

			ContentsUpdatedHandler updated = null;
			// Each handler removes itself when it fires, and whichever fires first releases the
			// wait.
			updated = () =>
			{
				DataProvider.ContentsUpdated -= updated;
				done.Set();
			};

			ContentsNotAvailableHandler notAvailable = null;
			notAvailable = error =>
			{
				DataProvider.ContentsNotAvailable -= notAvailable;
				done.Set();
			};

			DataProvider.ContentsUpdated += updated;
			DataProvider.ContentsNotAvailable += notAvailable;
			DataProvider.Refresh(true);

			// Returns after thirty seconds even if neither event fired, and does not report which
			// case occurred.
			done.WaitOne(TimeSpan.FromSeconds(30d));
		}

		private void LoadHeaderData()
		{
			try
			{
				// Runs on a background task started by LoadHeaderDataAsync, so any failure is only
				// logged.
				var webserviceId = ValueParser.ToNullableGuid(this[StringTable.Get(253287)]);

				if (webserviceId.HasValue)
				{
					var webservice = AppState.Services.WebserviceCache.Webservices.FindById(webserviceId.Value);

					if (webservice != null)
					{
						// Subscribing before Load lets a later completion update the header. The
						// direct update covers a result that is already present.
						webservice.Executed += OnHeaderWebserviceExecuted;
						webservice.Load(true);
						UpdateHeaderFromWebservice(webservice);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Warning(ex);
			}
		}

		private bool IsDefaultView(ListPageViewController view)
		{
			return view.ViewType == DefaultView;
		}
		#endregion
	}
}
