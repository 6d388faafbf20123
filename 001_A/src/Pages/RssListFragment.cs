/*
 * Lists content items for pages of type RSS and opens a detail page for the item tapped.
 * Initialize reads sort order, date and thumbnail settings from ApplicationItem and starts
 * loading. OnItemsLoaded may turn thumbnails off, SetItems keeps at most five items, and BindCell
 * shows or hides each cell's image by the thumbnail flag. OnItemSelected copies settings into one
 * reused detail form and navigates to it.
 */
using Android.OS;
using Android.Runtime;
using System;
using Pelvedor;
using System.Linq;
using System.Collections.Generic;

namespace Pages
{
    [PageType("RSS")]
    internal sealed partial class RssListFragment : ListFragmentBase<CMSListContent, Android.Widget.LinearLayout, ListCell<CMSListContent>>
    {
        private bool _showDate;

        private bool _hasThumb;

        private CMSBizForm _detailForm;

        public RssListFragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Set before the null check, so the empty text is in place even when there are no
            // settings.
            this.EmptyText = AppState.Texts[Strings.Get(73866)];
            if (ApplicationItem == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(ApplicationItem[Strings.Get(67949)]))
            {
                // A value of 1 sorts newest first and 2 oldest first; any other number, or a
                // non-numeric value, adds no sort.
                var sortMode = Converters.ToNullableInt(ApplicationItem[Strings.Get(67949)]);
                if (sortMode.HasValue)
                {
                    switch (sortMode.Value)
                    {
                        case 1:
                            this.SortDescriptors.Add(new SortDescriptor<CMSListContent>(SortDirection.Descending, x => x.PublishDateTime));
                            break;
                        case 2:
                            this.SortDescriptors.Add(new SortDescriptor<CMSListContent>(SortDirection.Ascending, x => x.PublishDateTime));
                            break;
                    }
                }
            }

            Parsers.TryParseBool(ApplicationItem[Strings.Get(73911)], out _showDate);
            Parsers.TryParseBool(ApplicationItem[Strings.Get(73934)], out _hasThumb);
            if (_showDate)
            {
                // Assigned only when dates are on; an item with no date, or with
                // DateTime.MinValue, gets an empty subtitle.
                GetSubtitle = x => x != null && x.PublishDateTime.HasValue && x.PublishDateTime.Value != DateTime.MinValue ? Helpers.FormatItemDate(x.PublishDateTime.Value) : string.Empty;
            }

            // The task is discarded, so Initialize returns before loading ends and no load error
            // surfaces here.
            _ = this.LoadDataAsync<CMSListContent>(null, false).ConfigureAwait(false);
        }

        protected override void OnItemsLoaded(ICollection<CMSListContent> source)
        {
            if (source != null)
            {
                if (this._hasThumb)
                {
                    // Can only turn thumbnails off: they stay on only if some item has a non-empty
                    // ImageId. Three items with no image ids therefore hide every image.
                    this._hasThumb = source.FirstOrDefault(x => !string.IsNullOrEmpty(x.ImageId)) != null;
                }
            }
            base.OnItemsLoaded(source);
        }

        protected override void SetItems(IList<CMSListContent> items)
        {
            // Keeps the first five items: 12 loaded gives 5, and 3 loaded gives 3.
            base.SetItems(items.Take(Math.Min(5, items.Count)).ToList());
        }

        public override void RefreshContent()
        {
            // Paging is reset before the reload, and the loading indicator is shown only when one
            // exists.
            ResetPaging();
            this.ReloadData();
            if (LoadingIndicator != null)
            {
                LoadingIndicator.Show(true);
            }
        }

        protected override void OnItemSelected(ListCell<CMSListContent> cell)
        {
            base.OnItemSelected(cell);
            // The detail form is created on the first tap and reused afterwards, so values from an
            // earlier item stay unless they are overwritten below.
            if (this._detailForm == null)
            {
                this._detailForm = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(RssDetailFragment), true, null, Array.Empty<KeyValuePair<string, string>>());
            }

            this._detailForm[Strings.Get(73961)] = cell.DataObject.Id.ToString();
            // Copies these seven settings from this page to the detail form under the same names.
            foreach (var key in new[] { 67949, 73970, 73911, 73934, 73993, 74024, 29993 })
            {
                var name = Strings.Get(key);
                this._detailForm[name] = this[name];
            }
            this._detailForm[Strings.Get(25043)] = Converters.ToInvariantString(this.HeaderTitle);
            PageParameters.Fill(this._detailForm, cell.DataObject);
            this.NavigateTo(this._detailForm);
        }

        protected override void BindCell(int position, ListCell<CMSListContent> cell, CMSListContent item)
        {
            base.BindCell(position, cell, item);
            // Cells without an image view, and null items, keep whatever the base binding
            // produced.
            if (cell.Image.IsDestroyedOrNull() || item == null)
            {
                return;
            }

            if (!_hasThumb)
            {
                // When thumbnails are off the image is hidden and its URL is not set.
                cell.Image.Visibility = Android.Views.ViewStates.Gone;
                return;
            }

            cell.Image.ImageUrl = BasicFile.GetUrl(this[Strings.Get(29993)], item.ImageId);
        }

        internal override void InitLayout()
        {
            base.InitLayout();
            // Set after the base call in both layout passes, so it is true whatever the base
            // method left.
            this.IsCenter = true;
        }

        internal override void UpdateLayout()
        {
            base.UpdateLayout();
            this.IsCenter = true;
        }
    }
}
