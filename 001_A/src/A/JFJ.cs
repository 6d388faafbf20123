/*
 * Shows a list of tracks loaded for the application item. When a feed of media channels finishes
 * loading, it moves a hidden album panel into the list header and fills it from the first channel.
 * OnWidgetStart applies a header and starts loading rows through LoadTracks, and DrawCell fills
 * each row. ItemClick numbers the loaded tracks, links them to one shared IST album and hands that
 * album to the resolved player at the clicked track's position. RssAlbum and CurrentTracksHashcode
 * carry that album across clicks, so it is rebuilt only when the list's hash code changes.
 */
using MitaDex;
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Java.Lang;
	using Rssdroid.Core;
	using Pelvedor;
	using Android.Content;
	using Android.Graphics;

	/// <summary>
	/// Audio.
	/// </summary>
	[FLJ("Muziek", 3)]
	internal sealed class JFJ : BaseList<EST, LinearLayout, FL<EST>> {
		/// <summary>
		/// Backing field of linAlbumInfo. The panel starts hidden and is later moved out of its
		/// layout into ListHeader.
		/// </summary>
		private LinearLayout GBJ;
		private DWImageView JBJ;
		private TextView TBJ, UBJ;
		private TextView CBJ;
		private TextView DBJ;

		public JFJ(IntPtr handle, JniHandleOwnership transfer): base(handle, transfer){}

		#region Properties

		/// <summary>
		/// The 'linAlbumInfo' UI component.
		/// </summary>
		[BWJ(Resource.Id.linAlbumInfo)]
		protected LinearLayout linAlbumInfo {
			get { return GBJ; }
			set { GBJ = value; }
		}
		
		/// <summary>
		/// The 'imgAlbumArt' UI component.
		/// </summary>
		[BWJ(Resource.Id.imgAlbumArt)]
		protected DWImageView imgAlbumArt {
			get { return JBJ; }
			set { JBJ = value; }
		}
		
		/// <summary>
		/// The 'tvAlbumTitle' UI component.
		/// </summary>
		[BWJ(Resource.Id.tvAlbumTitle)]
		protected TextView tvAlbumTitle {
			get { return TBJ; }
			set { TBJ = value; }
		}
		
		/// <summary>
		/// The 'tvArtists' UI component.
		/// </summary>
		[BWJ(Resource.Id.tvArtists)]
		protected TextView tvArtists {
			get { return this.UBJ; }
			set { this.UBJ = value; }
		}
		
		/// <summary>
		/// The 'tvReleaseDate' UI component.
		/// </summary>
		[BWJ(Resource.Id.tvReleaseDate)]
		protected TextView tvReleaseDate {
			get { return CBJ; }
			set { CBJ = value; }
		}
		
		/// <summary>
		/// The 'tvCopyright' UI component.
		/// </summary>
		[BWJ(Resource.Id.tvCopyright)]
		protected TextView tvCopyright {
			get { return DBJ; }
			set { DBJ = value; }
		}
		#endregion

		/// <summary>
		/// Returns false, so sharing is off for this list whatever the base class allows.
		/// </summary>
		internal override bool IsSharingEnabled { get { return false; } }
		/// <summary>
		/// Holds the album last handed to the player. CurrentTracksHashcode below keeps the hash
		/// code of the list it was built from.
		/// </summary>
		internal IST RssAlbum { get; set; }
		internal int CurrentTracksHashcode { get; set; }

		protected override void Initialize() {
			base.Initialize();
			// The album panel stays hidden until InternalHandleDataTaskCompleted finds channel
			// data to show in it.
			this.linAlbumInfo.Visibility = ViewStates.Gone;
		}

		protected override void OnWidgetStart() {
			base.OnWidgetStart();
			// The header from DCU.D is applied only when one exists for this item.
			var header = DCU.D(this.ApplicationItem);
			if (header != null) ((MY<EST>)this).YKT(header);
			// Rows come from LoadTracks, which passes the state and ApplicationItem on to DCU.D.
			var loading = this.AutoAssignDataSourceAsync<object>(new ORT<object, EST>(this.LoadTracks), false).ConfigureAwait(false);
		}

		protected override void DrawCell(int position, FL<EST> holder, EST item) {
			base.DrawCell(position, holder, item);
			// Fills the duration, track number and third text of the row. Each layout below is
			// then passed the text just set in its field.
			var dur = AndroidExtensions.abh(holder.TextDuration, DCU.D(item, false), false);
			var num = AndroidExtensions.abh(holder.TextTrackNr, DCU.D(item), false);
			var text3 = AndroidExtensions.abh(holder.Text3, item.AJ.TextThree, true);
			AndroidExtensions.H(holder.View.W<RelativeLayout>(Resource.Id.LinText), holder.TextTrackNr.Text);
			AndroidExtensions.H(holder.View.W<RelativeLayout>(Resource.Id.Text_05), holder.TextDuration.Text);
		}

		protected override void ItemClick(FL<EST> holder) {
			base.ItemClick(holder);
			var player = Pelvedor.IoC.ServiceLocator.Default.Resolve<OAJ>() as QPJ;
			IList<EST> tracks = YR.R;
			// A list whose hash code differs from the last click is renumbered and regrouped,
			// while the same list reuses RssAlbum as it is. For three tracks, TrackNr and
			// TrackNumber become 1, 2 and 3, and each Album points at the new IST.
			if (this.CurrentTracksHashcode != tracks.GetHashCode()) {
				this.RssAlbum = new IST();
				int TrackNr = 1;
				foreach (var Track in tracks) {
					Track.TrackNr = TrackNr;
					Track.TrackNumber = TrackNr;
					TrackNr++;
					Track.Album = this.RssAlbum;
				}

				this.RssAlbum.X(tracks);
				// Recorded after the album is filled, so the next click on the same list skips the
				// rebuild.
				this.CurrentTracksHashcode = tracks.GetHashCode();
			}

			// The clicked row is found by StreamUrl rather than by reference, so the position
			// passed on is the index of the first track with an equal URL.
			int location = tracks.IndexOf(tracks.FirstOrDefault(track => track.StreamUrl.Equals(holder.DataObject.StreamUrl)));
			player.JU(this.RssAlbum, location);
		}

		protected override void InternalHandleDataTaskCompleted(object sender, EventArgs args) {
			base.InternalHandleDataTaskCompleted(sender, args);
			// Album details are shown only when this setting equals 3 and the loaded data is a
			// feed of MediaRssChannel. Otherwise the panel stays hidden.
			if (Global.DBInt(this[BWU.J(105034)]) == 3) {
				if (bjl != null) {
					if (bjl.DataObject != null) {
						var feed = bjl.DataObject as Pelvedor.BaseRssFeed<MediaRssChannel>;
						if (feed != null) {
							var rssItem = feed.Channels.FirstOrDefault();
							if (rssItem != null) {
							    YW.LJ(() => {
									// Adding the panel leaves ListHeader with one child, so this
									// check keeps the panel from being moved again on later
									// completions.
									if (this.ListHeader.ChildCount == 0) {
										this.linAlbumInfo.Visibility = ViewStates.Visible;
										(this.linAlbumInfo.Parent as ViewGroup).RemoveView(this.linAlbumInfo);
										this.ListHeader.RemoveAllViews();
										this.ListHeader.AddView(linAlbumInfo);

										if (rssItem.ItunesImage != null) {
											// A 150 by 150 size is requested before the URL is
											// set. Without an iTunes image, the URL keeps whatever
											// value it already had.
											this.imgAlbumArt.RequestedDimensions = new System.Drawing.Size(150, 150);
											this.imgAlbumArt.ImageUrl = rssItem.ItunesImage.Href;
										}

										AndroidExtensions.H(this.imgAlbumArt, this.imgAlbumArt.ImageUrl);

										var h = new JCU(rssItem);
										AndroidExtensions.H(this.tvAlbumTitle, h.TextOne, true);
										AndroidExtensions.H(this.tvArtists, h.TextTwo, true);
										AndroidExtensions.H(this.tvReleaseDate, h.TextThree, true);
										this.tvCopyright.Visibility = ViewStates.Gone;
									}
								});
							}
						}
					}
				}
			}
		}


		public override void ApplyTheme() {
			base.ApplyTheme();
			
			// The title uses the theme's title colour, while the artists and release date below
			// use the subtitle colour.
			AndroidExtensions.H(this.tvAlbumTitle, this.ApplicationItem.DP, string.Empty);
			this.tvAlbumTitle.SetTextColor(this.ApplicationItem.DP.TitleColor);

			AndroidExtensions.H(this.tvArtists, this.ApplicationItem.DP, string.Empty);
			this.tvArtists.SetTextColor(this.ApplicationItem.DP.SubTitleColor);

			AndroidExtensions.H(this.tvReleaseDate, this.ApplicationItem.DP, string.Empty);
			this.tvReleaseDate.SetTextColor(this.ApplicationItem.DP.SubTitleColor);
		}

		private static string GetTitle(EST track) {
			var texts = track.AJ;
			return texts.TextOne;
		}

		private static string GetSubtitle(EST track) {
			var texts = track.AJ;
			return texts.TextTwo;
		}

		private IList<EST> LoadTracks(object state) {
			return DCU.D(state, this.ApplicationItem);
		}
	}
}
