/*
 * Shows a list of CMSListContent articles whose sort order, date subtitle and thumbnails come from
 * keys of the ApplicationItem read once the activity is wired. Wiring reads those keys and then
 * starts the data load, after which SetDataSource may turn images off and DrawCell hides or fills
 * each row's image accordingly. Clicking a row copies this list's settings and the chosen article
 * into one reused child item opened as an RSSDetail screen. Pull to refresh is switched back on
 * whether a data task completes or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.Text;
using Android.Views;
using Android.Widget;
using Pelvedor.Helpers;
using MitaDex;
#pragma warning disable 618

namespace Pelvedor
{

    [Widget("RSS")]
    internal class RssActivity : BaseList<CMSListContent, LinearLayout, DWDoubleListItemWithImage<CMSListContent>>
    {

        bool ShowDate;
        bool ShowImage;

        ApplicationItem ChildAppItem;

        public RssActivity(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public RssActivity() : base(
                arg => (arg.Name ?? string.Empty).Trim().StripHtml().ToSlugDotted(62) // Slug
        ) { }

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();

            EmptyText = L.S["There are no articles."];

            // Without an ApplicationItem no sorting, date or image settings are read and no data
            // load is started.
            if (ApplicationItem == null)
                return;

            if (!string.IsNullOrEmpty(ApplicationItem["sortering"]))
            {
                // A value that does not parse, or any number other than 1 or 2, adds no sort
                // expression and leaves the default order.
                var sortering = Global.DBIntNull(ApplicationItem["sortering"]);

                if (sortering != null)
                    switch (sortering.Value)
                    {
                        case 1:
                            SortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Descending, i => i.PublishDateTime));
                            break;
                        case 2:
                            SortExpressions.Add(new SortExpression<CMSListContent>(SortDirection.Ascending, i => i.PublishDateTime));
                            break;
                    }
            }

            Validation.TryParseBool(ApplicationItem["datum tonen"], out ShowDate);
            Validation.TryParseBool(ApplicationItem["plaatje tonen"], out ShowImage);

            if (ShowDate)
            {
                GetSubtitle = (item) =>
                {
                    // DateTime.MinValue counts as no date, so such items get an empty subtitle
                    // rather than a formatted minimum date.
                    if ((item == null) || !item.PublishDateTime.HasValue || (item.PublishDateTime == DateTime.MinValue))
                        return string.Empty;

                    return item.PublishDateTime.Value.FormatDateNormal();
                };
            }

            // The load is started without being awaited, so this method returns before any data
            // arrives.
            AutoAssignDataSourceAsync().ConfigureAwait(false);
        }

        protected override void SetDataSource(ICollection<CMSListContent> data)
        {
            if (data != null && ShowImage)
            {
                // Images stay on only if at least one item has an ImageId; once switched off,
                // later data cannot turn them back on, because this check only runs while
                // ShowImage is still true.
                ShowImage = data.FirstOrDefault(item => !string.IsNullOrEmpty(item.ImageId)) != null;
            }

            base.SetDataSource(data);
        }

        protected override void BuildTopContent(IList<CMSListContent> cmsItems)
        {
            // At most the first five items go to the top content: 3 items pass all 3, while 8
            // items pass only the first 5.
            base.BuildTopContent(cmsItems.Take(Math.Min(5, cmsItems.Count)).ToList());
        }

        public override void RefreshData()
        {
            DataTaskInitialized();
            DataTaskStarted();

            bjl?.Update(true);
        }

        protected override void ItemClick(DWDoubleListItemWithImage<CMSListContent> view)
        {
            base.ItemClick(view);

            // The child is created once and reused, so every key below is overwritten on each
            // click.
            if (ChildAppItem == null)
                ChildAppItem = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(RSSDetail), true);

            ChildAppItem["guid"] = view.DataObject.Id.ToString();
            ChildAppItem["sortering"] = this["sortering"];
            ChildAppItem["alleenlezen"] = this["alleenlezen"];
            ChildAppItem["datum tonen"] = this["datum tonen"];
            ChildAppItem["plaatje tonen"] = this["plaatje tonen"];
            ChildAppItem["DisableReadMore"] = this["DisableReadMore"];
            ChildAppItem["OpenReadMoreExternal"] = this["OpenReadMoreExternal"];
            ChildAppItem["url"] = this["url"];
            ChildAppItem["Share"] = Global.DBString(IsSharingEnabled);

            ChildAppItem.SetSelectedObject(view.DataObject);

            StartActivity(ChildAppItem);
        }

        protected override void DrawCell(int position, DWDoubleListItemWithImage<CMSListContent> view, CMSListContent item)
        {
            base.DrawCell(position, view, item);

            // A destroyed image view or a null item leaves the row as the base class drew it.
            if (view.Image.IsDestroyed() || item == null)
                return;

            if (!ShowImage)
            {
                view.Image.Visibility = ViewStates.Gone;
                return;
            }

            view.Image.ImageUrl = RssHelper.ConvertRelativeToAbsoluteUri(this["url"], item.ImageId);
        }

        internal override void HandleDataTaskCompleted()
        {
            base.HandleDataTaskCompleted();

            PullToRefreshEnabled = true;
        }

        internal override void HandleDataTaskFailed()
        {
            base.HandleDataTaskFailed();

            PullToRefreshEnabled = true;
        }
    }
}
