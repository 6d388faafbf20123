/*
 * Lists the videos of one playlist, topped by a header with its title, description and video
 * count. ApplyViewsValues inflates the header, and LoadNativeHeader adds it only when a playlist
 * can be recovered before it starts loading items through ParseVideos. When a host is present and
 * exactly one video loads, LoadValues skips the list and raises DetailNavigation with that video's
 * detail item instead. It falls back to the normal list if raising the event throws. Tapping a row
 * opens VideoDetailFragment with the full list and the tapped video selected.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Pelvedor;
using Java.Lang;
using static Pelvedor.Controllers.VideoExtensions;
using static Android.Webkit.WebView;
using static Android.Widget.AbsListView;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Pelvedor.Controllers
{
    using System.Collections;
    using System.Linq;
    using global::Android.Support.V7.Widget;

    [ContentController("Video")]
    [ContentController("InternalVideo", 0)]
    partial class VideoListFromChildsFragment : RCListFragment<IVideoData, LinearLayout, RCListViewHolder<IVideoData>>, IDetailNavigationSource
    {
        /// <summary>
        /// Detail item built on first use and reused for every later video, with its data replaced
        /// on each use.
        /// </summary>
        private GenericItem Temp;
        private HeaderPanel HeaderViewPanel;
        private TextView HeaderTitle;
        private TextView HeaderContent;
        private TextView HeaderNumberOfVideos;
        private View HeaderSeparator;

        public VideoListFromChildsFragment() : this(2130903181)
        {
        }
        public VideoListFromChildsFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<DetailNavigationEventArgs> DetailNavigation;

        protected override void ApplyViewsValues()
        {
            base.ApplyViewsValues();
            var inflater = LayoutInflater.From(Context);
            // Without an inflater, the header fields stay null.
            if (inflater == null)
                return;
            HeaderViewPanel = HeaderPanel.From(inflater.Inflate(2130903180, (ViewGroup)RootView, false));
            HeaderTitle = HeaderViewPanel.Find<TextView>(2131493337);
            HeaderContent = HeaderViewPanel.Find<TextView>(2131493339);
            HeaderNumberOfVideos = HeaderViewPanel.Find<TextView>(2131493338);
            HeaderSeparator = HeaderViewPanel.Find<View>(2131493340);
        }
        protected override void LoadNativeHeader()
        {
            base.LoadNativeHeader();

            var headerInfo = ApplicationItem.RecoverPlaylist();
            // Without a recovered playlist, no header is added, but items still load.
            if (headerInfo != null)
            {
                ListView.AddHeaderView(HeaderViewPanel);
                var j = HeaderTitle.SetTextMarkdown(headerInfo.Title, true);
                var k = HeaderContent.SetTextMarkdown(headerInfo.Description, true);
                // Any count other than 1, including 0, takes the plural label.
                var l = HeaderNumberOfVideos.SetTextMarkdown(string.Format(Texts["{0} {1}"], headerInfo.VideosCount, headerInfo.VideosCount != 1 ? Texts["Videos"] : Texts["Video"]), false);
            }
            // Starts loading without awaiting; ParseVideos turns the response into the video list.
            var loading = LoadMoreItemsAsync<object>(ParseVideos, false).ConfigureAwait(false);
        }
        public override void OnDestroyView()
        {
            // Detaches the header before the base class destroys the list, and clears the field
            // for the next view.
            HeaderViewPanel.RemoveOrDispose();
            HeaderViewPanel = null;
            base.OnDestroyView();
        }
        internal override void LoadValues()
        {
            if (Host != null)
            {
                // A single video goes straight to its detail on the UI thread and skips the normal
                // list load.
                if (Items.Count == 1)
                {
                    UiThread.Run(OpenSingleItem);
                    return;
                }
            }
            base.LoadValues();
        }
        private void GoToDetail(IVideoData item)
        {
            AddFragment(GenerateDetailFragment(item));
        }
        private GenericItem GenerateDetailFragment(IVideoData item)
        {
            if (Temp == null)
                Temp = ApplicationItem.GetIndependant(typeof(VideoDetailFragment));
            // Gives the detail item the chosen video plus a copy of all current items, so the
            // detail screen can report its siblings.
            Temp.MakeAvailableChildrenData(item, Items.ToList());
            var showButton = Temp.SetArgument(Constants.Arguments.ShowButton, ShowBoton);
            var selected = Temp.WithSelection(item);
            
            return Temp;
        }
        protected override void OnBindNativeViewHolder(int position, RCListViewHolder<IVideoData> holder, IVideoData item)
        {
            base.OnBindNativeViewHolder(position, holder, item);
    
            var placedAt = holder.TextViewPlacedAt.SetTextMarkdown(item.UploadDate, true);
            // Any count other than 1 takes the plural label, the same rule as the header.
            var views = holder.TextViewNumberOfViews.SetTextMarkdown(string.Format("{0} {1}", item.ViewsToStringsExtension(), item.Views != 1 ? Texts["Views"] : Texts["View"]), false);
        }
        protected override void OnListViewHolderClick(RCListViewHolder<IVideoData> holder)
        {
            base.OnListViewHolderClick(holder);
            GoToDetail(holder.DataObject);
        }
        protected override void OnRefreshed(object sender, EventArgs e)
        {
            base.OnRefreshed(sender, e);
            // After a refresh, the list scrolls to the first row below the header.
            UiThread.Run(ScrollToHeader);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            HeaderTitle.SetTextColor(ApplicationItem.StyledObject.TitleColor);
            HeaderContent.SetTextColor(ApplicationItem.StyledObject.BodyColor);
            HeaderNumberOfVideos.SetTextColor(ApplicationItem.StyledObject.SubTitleColor);
            HeaderSeparator.SetBackgroundColor(ApplicationItem.StyledObject.Colors[nameof(Pelvedor.DevColors.Color38PercentOf3rdTone)]);
        }
        private IList<IVideoData> ParseVideos(object response)
        {
            return VideoExtensions.ParseVideoList(response, ApplicationItem);
        }
        private void OpenSingleItem()
        {
            var detail = GenerateDetailFragment(Items[0]);
            try
            {
                // If raising the event throws, the list is shown as usual instead.
                EventRaiser.Raise(DetailNavigation, this, () => new DetailNavigationEventArgs(ApplicationItem, detail));
            }
            catch
            {
                base.LoadValues();
            }
        }
        private void ScrollToHeader()
        {
            if (!ListView.IsDestroyed())
            {
                // Only scrolls when a header exists; otherwise the position is left alone.
                if (ListView.HeaderViewsCount > 0)
                    ListView.SetSelectionAfterHeaderView();
            }
        }
    }
}
