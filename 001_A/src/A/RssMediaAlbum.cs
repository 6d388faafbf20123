/*
 * Shows a media RSS feed as a list of tracks (FEL items) and plays a tapped track through the
 * audio player resolved as BMN. OnWidgetStart starts the data-source load with FetchData as the
 * resolver. When loading finishes, InternalHandleDataTaskCompleted may move the album-info block
 * into the list header. DrawCell fills each row's duration, track number and third text line.
 * ItemClick builds an NEL album from the list in SM.W, numbering its tracks, and passes it with
 * the tapped track's index to the player. RssAlbum and CurrentTracksHashcode persist between
 * clicks so the album is rebuilt only when that list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    [CN("Muziek", 3)]
    sealed class RssMediaAlbum : BaseList<FEL, LinearLayout, BR<FEL>>
    {
        public RssMediaAlbum(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {

        }
        
        [Pelvedor.UI.AMLayoutID(2131493105)]
        protected LinearLayout linAlbumInfo { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493106)]
        protected DWImageView imgAlbumArt { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493108)]
        protected TextView tvAlbumTitle { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493109)]
        protected TextView tvArtists { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493111)]
        protected TextView tvReleaseDate { get; set; }

        [Pelvedor.UI.AMLayoutID(2131493110)]
        protected TextView tvCopyright { get; set; }

        internal override bool IsSharingEnabled { get { return false; } }

        internal NEL RssAlbum { get; set; }

        /// <summary>
        /// Hash code of the list from SM.W at the last album rebuild; zero until the first click.
        /// </summary>
        internal int CurrentTracksHashcode { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            // Stays hidden until InternalHandleDataTaskCompleted finds a feed channel and makes it
            // visible.
            linAlbumInfo.Visibility = ViewStates.Gone;
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            var channel = PVL.Q(ApplicationItem);

            if (channel != null)
            {
                var received = YIN(channel);
            }

            // The returned task is not awaited, so OnWidgetStart returns while the data is still
            // loading.
            var ignore = AutoAssignDataSourceAsync<object>(new ResolveDataSource<object, FEL>(FetchData), false).ConfigureAwait(false);
        }

        protected override void DrawCell(int position, BR<FEL> viewHolder, FEL item)
        {
            base.DrawCell(position, viewHolder, item);

            var durationView = AndroidExtensions.ajh(viewHolder.TextDuration, PVL.Q(item, false), false);
            var trackNrView = AndroidExtensions.ajh(viewHolder.TextTrackNr, PVL.Q(item), false);
            var subTitle = AndroidExtensions.ajh(viewHolder.Text3, item.PL.TextThree, true);

            // These read TextTrackNr.Text and TextDuration.Text, so they must run after the calls
            // above have filled those views.
            AndroidExtensions.T(viewHolder.View.Y<RelativeLayout>(2131493293), viewHolder.TextTrackNr.Text);
            AndroidExtensions.T(viewHolder.View.Y<RelativeLayout>(2131493295), viewHolder.TextDuration.Text);
        }

        protected override void ItemClick(BR<FEL> viewHolder)
        {
            base.ItemClick(viewHolder);

            var audioPlayer = global::Pelvedor.IoC.ServiceLocator.Default.Resolve<BMN>() as XH;
            var playList = SM.W;

            // The album and track numbers are rebuilt only when the list's hash code differs from
            // the one stored at the last rebuild; otherwise the earlier RssAlbum is reused.
            if (CurrentTracksHashcode != playList.GetHashCode())
            {
                RssAlbum = new NEL();
                // Numbering starts at 1 in list order, so three tracks get 1, 2 and 3 in both
                // TrackNr and TrackNumber.
                int trackNr = 1;

                foreach (var track in playList)
                {
                    track.TrackNr = trackNr;
                    track.TrackNumber = trackNr;

                    trackNr++;

                    track.Album = RssAlbum;
                }

                RssAlbum.O(playList);

                CurrentTracksHashcode = playList.GetHashCode();
            }

            // Finds the first track whose StreamUrl equals the tapped row's; if none matches,
            // IndexOf is given the null default.
            var playListIndex = playList.IndexOf(playList.FirstOrDefault(x => x.StreamUrl.Equals(viewHolder.DataObject.StreamUrl)));

            audioPlayer.RN(RssAlbum, playListIndex);
        }

        protected override void InternalHandleDataTaskCompleted(object sender, EventArgs e)
        {
            base.InternalHandleDataTaskCompleted(sender, e);

            // The header is only built when this setting resolves to 3.
            if (BN.aen(this[OJK.N(42799)]) == 3)
            {
                if (this.bjl != null)
                {
                    if (this.bjl.DataObject != null)
                    {
                        if (this.bjl.DataObject is BaseRssFeed<MediaRssChannel> rssFeed)
                        {
                            var channel = rssFeed.Channels.FirstOrDefault();
                            if (channel != null)
                            {
                                BX.IL(() =>
                                {
                                    // A header that already has children is left alone, so the
                                    // album info is inserted at most once however often loading
                                    // completes.
                                    if (ListHeader.ChildCount == 0)
                                    {
                                        linAlbumInfo.Visibility = ViewStates.Visible;

                                        // Remove the view from its parent group
                                        (linAlbumInfo.Parent as ViewGroup).RemoveView(linAlbumInfo);

                                        ListHeader.RemoveAllViews();
                                        // An Android view can have only one parent, which is why
                                        // linAlbumInfo is detached above before it is added here.
                                        ListHeader.AddView(linAlbumInfo);

                                        if (channel.ItunesImage != null)
                                        {
                                            // The album art is requested at 150 by 150 and only
                                            // set when the channel has an image.
                                            imgAlbumArt.RequestedDimensions = new System.Drawing.Size(150, 150);
                                            imgAlbumArt.ImageUrl = channel.ItunesImage.Href;
                                        }

                                        // Runs even without a channel image, using whatever
                                        // ImageUrl the view already holds.
                                        AndroidExtensions.T(imgAlbumArt, imgAlbumArt.ImageUrl);

                                        var itemHelper = new KVL(channel);

                                        AndroidExtensions.T(tvAlbumTitle, itemHelper.TextOne, true);
                                        AndroidExtensions.T(tvArtists, itemHelper.TextTwo, true);
                                        AndroidExtensions.T(tvReleaseDate, itemHelper.TextThree, true);

                                        tvCopyright.Visibility = ViewStates.Gone;
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // Each header text gets the theme styling first; the title then uses TitleColor, while
            // artists and release date use SubTitleColor.
            AndroidExtensions.T(tvAlbumTitle, ApplicationItem.OT, "");
            tvAlbumTitle.SetTextColor(ApplicationItem.OT.TitleColor);

            AndroidExtensions.T(tvArtists, ApplicationItem.OT, "");
            tvArtists.SetTextColor(ApplicationItem.OT.SubTitleColor);

            AndroidExtensions.T(tvReleaseDate, ApplicationItem.OT, "");
            tvReleaseDate.SetTextColor(ApplicationItem.OT.SubTitleColor);
        }

        private IList<FEL> FetchData(object dataObject)
        {
            return PVL.Q(dataObject, ApplicationItem);
        }
    }
}
