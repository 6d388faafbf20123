/*
 * Shows a list of music tracks and plays the tapped one through the audio service. On start it
 * adds an optional sort expression from MSHelper and loads the data source asynchronously, with
 * MSHelper.ProcessResult shaping the raw result. Each cell then gets a duration, a track number
 * and a third title line, and empty containers are hidden. When data source 3 yields a media RSS
 * feed with a channel, the hidden album-info block is moved into the list header and filled from
 * that channel. On a click the tracks are numbered and attached to one shared DWAlbum, rebuilt
 * only when the collection's hash code changes, and playback starts at the clicked index.
 */
namespace Pelvedor
{
    using System;
    using System.Linq;
    using global::Android.Graphics;
    using global::Android.OS;
    using global::Android.Support.V4.App;
    using global::Android.Support.V4.Widget;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Views.Animations;
    using global::Android.Widget;
    using Pelvedor.Core.Interfaces;
    using Pelvedor.UI;
    using Pelvedor.IoC;
    using Pelvedor.Services;
    using MitaDex;

    /// <summary>
    /// Widget to display music.
    /// </summary>
    [Widget("Muziek", 3)]
    internal class MSListActivity : BaseList<DWTrack, LinearLayout, DWTrackListItem<DWTrack>>
    {
        /// <summary>
        /// Views of the album-info block; they are filled only for feed data in
        /// InternalHandleDataTaskCompleted and styled in ApplyTheme.
        /// </summary>
        [AMLayoutID(Resource.Id.linAlbumInfo)]
        protected LinearLayout linAlbumInfo { get; set; }

        [AMLayoutID(Resource.Id.imgAlbumArt)]
        protected DWImageView imgAlbumArt { get; set; }

        [AMLayoutID(Resource.Id.tvAlbumTitle)]
        protected TextView tvAlbumTitle { get; set; }

        [AMLayoutID(Resource.Id.tvArtist)]
        protected TextView tvArtists { get; set; }

        [AMLayoutID(Resource.Id.tvReleaseDate)]
        protected TextView tvReleaseDate { get; set; }

        [AMLayoutID(Resource.Id.tvCopyright)]
        protected TextView tvCopyright { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListActivity"/> class.
        /// </summary>
        public MSListActivity()
            : base(item => item.DWTitle.TextOne, item => item.DWTitle.TextTwo, null, null, null, null, null, Resource.Layout.ListDataWithHeader, Resource.Id.listView, Resource.Layout.ListCell, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.progressBar)
        {
            // Text shown in place of the list when the data source yields no tracks.
            this.EmptyText = L.S["There is no music."];
        }

        public MSListActivity(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        /// <summary>
        /// Sharing is switched off for this list; the getter returns a constant false.
        /// </summary>
        internal override bool IsSharingEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Built in ItemClick and handed to the audio service together with the clicked index; it
        /// is null until the first click.
        /// </summary>
        internal DWAlbum RssAlbum { get; set; }

        /// <summary>
        /// Starts at 0 and is compared in ItemClick with the current collection's hash code to
        /// decide whether RssAlbum must be rebuilt.
        /// </summary>
        internal int CurrentTracksHashcode { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            // The album-info block stays hidden until feed data arrives and it is moved into the
            // header.
            this.linAlbumInfo.Visibility = ViewStates.Gone;
        }

        protected override void OnWidgetStart()
        {
            base.OnWidgetStart();

            // A null result means no sort expression is added.
            var sortExp = MSHelper.GetSortExpression(this.ApplicationItem);
            if (sortExp != null)
            {
                this.AddSortExpression(sortExp);
            }

            // The load is not awaited, so OnWidgetStart returns before data arrives; the lambda
            // lets MSHelper.ProcessResult turn the raw result into list data for this item.
            this.AutoAssignDataSourceAsync<object>(
                (object result) => MSHelper.ProcessResult(result, this.ApplicationItem))
                .ConfigureAwait(false);
        }

        protected override void DrawCell(int position, DWTrackListItem<DWTrack> view, DWTrack item)
        {
            base.DrawCell(position, view, item);

            // Duration and track number are written first because the visibility checks below read
            // the text back from these views.
            AndroidExtensions.SetNormalText(view.TextDuration, MSHelper.GetDuration(item), false);
            AndroidExtensions.SetNormalText(view.TextTrackNr, MSHelper.GetTrackNumber(item), false);

            AndroidExtensions.SetNormalText(view.Text3, item.DWTitle.TextThree, true);
            // Visibility follows the text the view ended up with, so a track without a number or
            // duration has its whole container hidden rather than shown as an empty box.
            AndroidExtensions.HideWhenStringIsNullOrEmpty(view.View.FindView<RelativeLayout>(Resource.Id.containerTrackNr), view.TextTrackNr.Text);
            AndroidExtensions.HideWhenStringIsNullOrEmpty(view.View.FindView<RelativeLayout>(Resource.Id.containerDuration), view.TextDuration.Text);
        }

        protected override void ItemClick(DWTrackListItem<DWTrack> view)
        {
            base.ItemClick(view);
            // The cast to the concrete AudioService yields null if the registered service is
            // another implementation.
            var audioService = IoC.ServiceLocator.Default.Resolve<IAudioService>() as AudioService;

            var tracks = objectAdapter.Elements;
            // The album is rebuilt only when the hash differs from the stored one, so repeated
            // clicks on the same list reuse RssAlbum and keep its numbering.
            if (this.CurrentTracksHashcode != tracks.GetHashCode())
            {
                // Dit is nodig omdat we RSS feeds anders behandelen dan normale MP3 lijsten 
                // Bij Rss wordt namelijk een DWAlbum object gebruikt dit object zit op het object 
                // met een Album propertie.  Bij app flow zit het album object op de actieve Track
                // Dit is de hack om ervoor te zorgen dat de andere methodes dezelfde manier 
                // werken met object
                this.RssAlbum = new DWAlbum();
                // Numbering starts at 1 and follows list order: three tracks get 1, 2 and 3 in
                // both TrackNr and TrackNumber.
                var trackNr = 1;
                foreach (var track in tracks)
                {
                    track.TrackNr = trackNr;
                    track.TrackNumber = trackNr;
                    trackNr++;
                    track.Album = this.RssAlbum;
                }

                // The album receives the tracks only after each one points back to it.
                this.RssAlbum.AddRange(tracks);
                this.CurrentTracksHashcode = tracks.GetHashCode();
            }

            // The clicked track is found by matching StreamUrl rather than by reference, so the
            // first track with the same URL sets the start index.
            var index = tracks.IndexOf(tracks.FirstOrDefault(track => track.StreamUrl.Equals(view.DataObject.StreamUrl)));

            // Playback receives the whole album and the start index, not just the clicked track.
            audioService.Play(this.RssAlbum, index);
        }

        protected override void InternalHandleDataTaskCompleted(object sender, EventArgs e)
        {
            base.InternalHandleDataTaskCompleted(sender, e);

            // The header is filled only when the datasource setting is 3 and the loaded data
            // object is a media RSS feed with at least one channel; only the first channel is
            // used.
            if (this["datasource"].DBInt() == 3 && bjl != null && bjl.DataObject != null)
            {
                var feed = bjl.DataObject as BaseRssFeed<MediaRssChannel>;
                if (feed != null)
                {
                    var channel = feed.Channels.FirstOrDefault();

                    if (channel != null)
                    {
                        UIManager.Execute(() =>
                        {
                            // The empty-header check keeps this from running twice: after the
                            // first pass the header holds linAlbumInfo, so later completions skip
                            // the block.
                            if (this.ListHeader.ChildCount == 0)
                            {
                                // The block is detached from its layout parent before it is added
                                // to the header, because Android refuses to add a view that
                                // already has a parent to another ViewGroup.
                                linAlbumInfo.Visibility = ViewStates.Visible;
                                (this.linAlbumInfo.Parent as ViewGroup).RemoveView(this.linAlbumInfo);

                                this.ListHeader.RemoveAllViews();
                                this.ListHeader.AddView(this.linAlbumInfo);

                                if (channel.ItunesImage != null)
                                {
                                    // The image is requested at 150 by 150 only when the channel
                                    // has an iTunes image; otherwise ImageUrl keeps its old value
                                    // and the next call hides the view if that value is empty.
                                    imgAlbumArt.RequestedDimensions = new System.Drawing.Size(150, 150);
                                    imgAlbumArt.ImageUrl = channel.ItunesImage.Href;
                                }

                                AndroidExtensions.HideWhenStringIsNullOrEmpty(imgAlbumArt, imgAlbumArt.ImageUrl);

                                // The channel's three title lines fill album title, artist and
                                // release date, and each view is hidden when its text is empty.
                                var title = new MSTitle(channel);

                                AndroidExtensions.SetTextAndHideWhenEmpty(this.tvAlbumTitle, title.TextOne);
                                AndroidExtensions.SetTextAndHideWhenEmpty(this.tvArtists, title.TextTwo);
                                AndroidExtensions.SetTextAndHideWhenEmpty(this.tvReleaseDate, title.TextThree);
                                this.tvCopyright.Visibility = ViewStates.Gone;
                            }
                        });
                    }
                }
            }
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // The header texts use the item style's font; the title gets TitleColor and the two
            // secondary lines get SubTitleColor.
            this.tvAlbumTitle.SetFont(this.ApplicationItem.Style);
            this.tvAlbumTitle.SetTextColor(this.ApplicationItem.Style.TitleColor);

            this.tvArtists.SetFont(this.ApplicationItem.Style);
            this.tvArtists.SetTextColor(this.ApplicationItem.Style.SubTitleColor);

            this.tvReleaseDate.SetFont(this.ApplicationItem.Style);
            this.tvReleaseDate.SetTextColor(this.ApplicationItem.Style.SubTitleColor);
        }
    }
}
