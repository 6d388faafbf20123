/*
 * Shows up to five RSS items as a list and opens a detail widget for a tapped item. OnInitialize
 * reads the sort mode and the date and image flags from the application item, then starts an
 * asynchronous load. OnItemsLoaded turns images off when no item has an image id, SetItems keeps
 * at most five items, and BindItem hides or fills each row's image. Appearing and refreshing both
 * mark the list for reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using A;


namespace Pelvedor
{
  [WidgetKey("RSS")]
  internal sealed class RSSHistoryActivity : ListWidget<CMSListContent, LinearLayout, ListItemView<CMSListContent>>
  {
    bool showDate;
    bool showImages;
    AppItem detailItem;

    public RSSHistoryActivity(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
    {
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();

      this.EmptyText = Captions.Current[StringTable.Get(205545)];

      if (ApplicationItem == null)
        return;

      if (!string.IsNullOrEmpty(ApplicationItem[StringTable.Get(198427)]))
      {
        // Sort mode 1 sorts newest first by PublishDateTime and 2 sorts oldest first. Any other
        // number, or a value that does not convert, adds no sort order.
        int? sortMode = Converter.ToNullableInt(ApplicationItem[StringTable.Get(198427)]);
        if (sortMode.HasValue)
        {
          switch (sortMode.Value)
          {
            case 1:
              this.SortOrders.Add(new SortOrder<CMSListContent>(SortDirection.Descending, item => item.PublishDateTime));
              break;
            case 2:
              this.SortOrders.Add(new SortOrder<CMSListContent>(SortDirection.Ascending, item => item.PublishDateTime));
              break;
          }
        }
      }

      BooleanHelper.TryParse(ApplicationItem[StringTable.Get(205590)], out this.showDate);
      BooleanHelper.TryParse(ApplicationItem[StringTable.Get(205613)], out this.showImages);

      // Subtitles are attached only when showDate parsed to true; otherwise GetSubtitle keeps its
      // base value.
      if (this.showDate)
        GetSubtitle = FormatSubtitle;

      // Started without being awaited; the loaded items come back through OnItemsLoaded.
      this.LoadItemsAsync<CMSListContent>(null, false).ConfigureAwait(false);
    }

    protected override void OnItemsLoaded(ICollection<CMSListContent> items)
    {
      // Example: if three items all have an empty ImageId, showImages becomes false and BindItem
      // hides every image view. Once false, the flag stays false for later loads.
      if (items != null && showImages)
        showImages = items.FirstOrDefault(item => !string.IsNullOrEmpty(item.ImageId)) != null;

      base.OnItemsLoaded(items);
    }

    protected override void SetItems(IList<CMSListContent> items)
    {
      // Example: 12 items keep the first five, and 3 items keep all three, since Take is bounded
      // by Math.Min(5, Count).
      base.SetItems(items.Take(Math.Min(5, items.Count)).ToList());
    }

    protected override void OnItemClicked(ListItemView<CMSListContent> view)
    {
      base.OnItemClicked(view);

      // The detail item is created once and reused. Each click overwrites its arguments with the
      // tapped item's id, copies this widget's values under the same keys, and adds the content
      // source id.
      if (detailItem == null)
        detailItem = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(RSSDetailWidget), true, null, new KeyValuePair<string, string>[0]);

      detailItem[StringTable.Get(205640)] = view.DataObject.Id.ToString();
      detailItem[StringTable.Get(198427)] = this[StringTable.Get(198427)];
      detailItem[StringTable.Get(205649)] = this[StringTable.Get(205649)];
      detailItem[StringTable.Get(205590)] = this[StringTable.Get(205590)];
      detailItem[StringTable.Get(205613)] = this[StringTable.Get(205613)];
      detailItem[StringTable.Get(103410)] = this[StringTable.Get(103410)];
      detailItem[StringTable.Get(105814)] = Converter.ToInvariantString(this.ContentSourceId);

      // The tapped item is also attached as data before the detail opens.
      FragmentHelper.WithData(detailItem, view.DataObject);
      this.OpenItem(detailItem);
    }

    protected override void BindItem(int position, ListItemView<CMSListContent> view, CMSListContent item)
    {
      base.BindItem(position, view, item);

      // Rows without an image view, or bound to a null item, keep whatever the base binding set.
      if (AndroidExtensions.IsNullOrDisposed(view.Image) || item == null)
        return;

      if (!this.showImages)
      {
        view.Image.Visibility = ViewStates.Gone;
        return;
      }

      // The URL is built from this widget's value under the same key and the item's ImageId.
      view.Image.ImageUrl = ImageUrlBuilder.Build(this[StringTable.Get(103410)], item.ImageId);
    }

    /// <summary>
    /// Both appearing and refreshing set NeedsReload after the base handling.
    /// </summary>
    internal override void OnAppeared()
    {
      base.OnAppeared();
      base.NeedsReload = true;
    }

    internal override void OnRefreshed()
    {
      base.OnRefreshed();
      base.NeedsReload = true;
    }

    /// <summary>
    /// A null name yields an empty string. The name is trimmed, stripped of HTML and truncated to
    /// 62 characters by TextHelper.
    /// </summary>
    private static string FormatTitle(CMSListContent item)
    {
      string title = item.Name ?? string.Empty;
      title = title.Trim();
      title = TextHelper.StripHtml(title);
      title = TextHelper.Truncate(title, 62);
      return title;
    }

    private static string FormatSubtitle(CMSListContent item)
    {
      // A missing date, or DateTime.MinValue, gives an empty subtitle instead of a formatted date.
      if (item == null || !item.PublishDateTime.HasValue || item.PublishDateTime.Value == DateTime.MinValue)
        return string.Empty;

      return TextHelper.FormatDate(item.PublishDateTime.Value);
    }
  }
}
