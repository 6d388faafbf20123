/*
 * Shows a list of CMS items, sorted and captioned as the ApplicationItem's arguments direct, and
 * opens a detail fragment for the tapped item. OnAwake reads DetailMode for the sort,
 * Descriptionvisible for the date subtitle and Typevisible for images, then starts loading without
 * awaiting it. RetrieveData turns the image column off when no loaded item has an ImageId, and
 * OnBindHolder honours that flag. Taps reuse one detail sub-item, copying the list's arguments and
 * the tapped id into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Net.Http;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Webkit;
using Android.Preferences;
using Android.Locations;
using Android.Text;
using Android.Text.Style;

using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Scripting;

namespace Pelvedor.AM
{
	[UseCacheUsage("RSS")]
    sealed class QRSearchFragment : ListViewFragment<CMSListContent, global::Android.Widget.LinearLayout, ViewHolder<CMSListContent>>
    {
		bool descriptionVisible;
		bool typeVisible;
		ApplicationItem content;

		public QRSearchFragment(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
		
		protected override void OnAwake()
		{
			base.OnAwake();

			Content_ListViewTemplate = FrameworkResources.R["ItemListCodeunit"];

			if (ApplicationItem == null)
			{
				return;
			}

			// DetailMode 1 sorts newest PublishDateTime first and 2 sorts oldest first; any other
			// value adds no sort.
			if (!string.IsNullOrEmpty(ApplicationItem["DetailMode"]))
			{
				int? mode = StringHelper.ToNullableInt32(ApplicationItem["DetailMode"]);
				if (mode.HasValue)
				{
					switch (mode.Value)
					{
						case 1:
							SortDescriptions.Add(new SortDescription<CMSListContent>(SortDirection.Descending, p => p.PublishDateTime));
							break;
						case 2:
							SortDescriptions.Add(new SortDescription<CMSListContent>(SortDirection.Ascending, p => p.PublishDateTime));
							break;
					}
				}
			}

			bool pdvv = BooleanHelper.TryParse(ApplicationItem["Descriptionvisible"], out descriptionVisible);

			bool pdvv1 = BooleanHelper.TryParse(ApplicationItem["Typevisible"], out typeVisible);
			if (descriptionVisible)
			{
				GetSubtitle = (o) =>
				{
					// Items with no date, or with DateTime.MinValue, get an empty subtitle.
					if (o == null || !o.PublishDateTime.HasValue || o.PublishDateTime.Value == DateTime.MinValue)
					{
						return string.Empty;
					}
					return FormatHelper.FormatDateTime(o.PublishDateTime.Value);
				};
			}

			// The load is started but not awaited; both OnLoadCompleted and OnLoadFailed set
			// IsLoaded when it ends.
			var loading = RefreshDataAsync<CMSListContent>(null, false).ConfigureAwait(false);
		}

		protected override void RetrieveData(ICollection<CMSListContent> data)
		{
			if (data != null)
			{
				if (typeVisible)
				{
					// Recomputed only while the flag is true, so once it turns off it stays off
					// for later loads.
					typeVisible = data.FirstOrDefault(p => !string.IsNullOrEmpty(p.ImageId)) != null;
				}
			}

			base.RetrieveData(data);
		}

		protected override void BindFilter(IList<CMSListContent> data)
		{
			// Only the first five items reach the filter; with three items, Math.Min gives 3 and
			// all three pass.
			base.BindFilter(data.Take(Math.Min(5, data.Count)).ToList());
		}

		public override void BindHeader()
		{
			HideCaption();
			ShowSeparatorLine();

			if (searchHeader != null)
			{
				searchHeader.SetVisible(true);
			}
		}

		protected override void OnItemClick(ViewHolder<CMSListContent> holder)
		{
			base.OnItemClick(holder);

			if (this.content == null)
			{
				// Created on the first tap and then reused; each later tap overwrites its
				// arguments.
				this.content = ApplicationItem.CreateSubItem(ApplicationItem.Caption, typeof(QRSearchItemDetailFragment), true, null, new KeyValuePair<string, string>[0]);
			}

			this.content["ReqId"] = holder.DataObject.Id.ToString();
			this.content["DetailMode"] = this["DetailMode"];
			this.content["ID"] = this["ID"];
			this.content["Descriptionvisible"] = this["Descriptionvisible"];
			this.content["Typevisible"] = this["Typevisible"];
			this.content["profile"] = this["profile"];
			this.content["filter"] = this["filter"];
			this.content["remoteUri"] = this["remoteUri"];
			this.content["Theme"] = StringHelper.NVL(Theme);

			// The tapped item travels to the detail fragment as its data object, along with the
			// copied arguments.
			var item = FragmentsHelper.AttachDataObject(this.content, holder.DataObject);
			OpenApplicationItem(this.content);
		}

		protected override void OnBindHolder(int position, ViewHolder<CMSListContent> holder, CMSListContent element)
		{
			base.OnBindHolder(position, holder, element);

			if (AndroidExtensions.IsUIInvisible(holder.Image) || element == null)
			{
				return;
			}

			// When the type column is off, the image view is hidden instead of being loaded.
			if (!typeVisible)
			{
				holder.Image.Visibility = ViewStates.Gone;
				return;
			}

			holder.Image.ImageUrl = UrlHelper.Combine(this["remoteUri"], element.ImageId);
		}

		internal override void OnLoadCompleted()
		{
			base.OnLoadCompleted();
			IsLoaded = true;
		}

		internal override void OnLoadFailed()
		{
			base.OnLoadFailed();
			IsLoaded = true;
		}

		/// <summary>
		/// A null name gives an empty title. Otherwise the name is trimmed, stripped of HTML and
		/// then passed to Truncate with 62.
		/// </summary>
		private static string GetTitle(CMSListContent item)
		{
			string title = item.Name ?? string.Empty;
			title = title.Trim();
			title = FormatHelper.StripHtml(title);
			title = FormatHelper.Truncate(title, 62);
			return title;
		}
	}
}
