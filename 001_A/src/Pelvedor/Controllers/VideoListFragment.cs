/*
 * Lists video playlists and opens the videos of the tapped one. OnStart requests items and uses
 * the response unchanged as the list. On a tap, it builds the target item once, as
 * VideoListFromChildsFragment by default or as the type ContentExtension maps from the
 * ExtendibleData argument, then passes it the playlist and opens it.
 */
namespace Pelvedor.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Support.V4.Content;
    using global::Android.Support.V4.Graphics.Drawable;
    using global::Android.Views;
    using global::Android.Widget;
    using Pelvedor;

    sealed class VideoListFragment : RCListFragment<IVideoPlaylist, LinearLayout, RCItemViewHolder<IVideoPlaylist>>
    {
        /// <summary>
        /// Built on the first tap and reused afterwards, so the target type is resolved only once.
        /// </summary>
        private GenericItem temp;

        public VideoListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal override bool ShowBoton { get { return false; } }
        public override void OnStart()
        {
            base.OnStart();
            // The load is started without being awaited.
            var m = LoadMoreItemsAsync<List<IVideoPlaylist>>(response => response, false).ConfigureAwait(false);
        }
        protected override void OnListViewHolderClick(RCItemViewHolder<IVideoPlaylist> holder)
        {
            base.OnListViewHolderClick(holder);
            if (temp == null)
            {
                Type t = typeof(VideoListFromChildsFragment);
                var videoType = Conversions.ToNullableInt32(this[Constants.Arguments.ExtendibleData]);
                // An unmapped value keeps the default list type.
                if (videoType.HasValue)
                    t = ContentExtension.GetTypeFor(Constants.Controllers.Video, videoType.Value) ?? t;
                temp = ApplicationItem.GetIndependant(t);
            }
            temp.MakeAvailablePlaylistData(ApplicationItem, holder.DataObject);
            InitializeFragment(temp, true);
        }
    }
}
