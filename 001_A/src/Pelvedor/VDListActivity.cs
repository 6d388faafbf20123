/*
 * Video screens built on the shared BaseList: a list of videos with an optional playlist header, a
 * list of playlists, a submenu of ApplicationItem entries, a view holder for video cells and an
 * RSS variant of the video list. Navigation moves downward through cached child ApplicationItems:
 * the submenu or playlist list creates its child once through VDHelper.CreateChild, refreshes it
 * with VDHelper.UpdateChild on every tap and starts it, and the video list does the same with a
 * VDDetailActivity child for the tapped video. Each list loads its rows through
 * AutoAssignDataSourceAsync, from ActivityDidWire or OnStart, after its base setup has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MitaDex;
using Pelvedor.Services;

namespace Pelvedor
{
	#region List<TObject>
	
	/// <summary>
	/// Video list registered under two widget keys; as an IReplaceableApplicationItem it can hand a
	/// single-result list over to that video's detail screen through OnReplaceApplicationItem.
	/// </summary>
	[Widget("Video")]
	[Widget("InternalVideo")]
	class VDListActivity : BaseList<IVideo, LinearLayout, VDDefaultViewHolder<IVideo>>, IReplaceableApplicationItem
	{
		/// <summary>
		/// Detail item built on first use and reused afterwards, so every tap reconfigures this
		/// same instance rather than creating a new one.
		/// </summary>
		ApplicationItem child;

		/// <summary>
		/// Header views are inflated in Initialize but only added to the list in ActivityDidWire,
		/// and only when a playlist is found.
		/// </summary>
		BaseView playListHeader;
		TextView tvPlayListTitle;
		TextView tvPlayListDescription;
		TextView tvPlayListVideoCount;
		View viewSeperator;


        /// <summary>
        /// The default cell layout has no load-more row; VDRssView passes its own layout through
        /// the other constructor.
        /// </summary>
        public VDListActivity() : this(Resource.Layout.VDDefaultListItemWithoutLoadMoreLayout) { }
		/// <summary>
		/// The first three selectors give title, formatted duration and image; the image falls back
		/// to PreviewImageUrl when LargeImgUri is null.
		/// </summary>
		public VDListActivity(int cellLayout) : base(
			videoObject => videoObject.Title,
			videoObject => VDHelper.GetDuration(videoObject.Duration),
			videoObject => videoObject.LargeImgUri ?? videoObject.PreviewImageUrl,
			null,
			null,
			null,
			null,
			Resource.Layout.DWDefaultListItemLayout,
			Resource.Id.pageContainerList,
			cellLayout,
			Resource.Layout.AMLoadMoreLayout,
			Resource.Id.empty_view_7f0801d0)
		{ }
		/// <summary>
		/// Used when the runtime rebuilds the managed object from an existing Java handle; no
		/// layouts are passed on this path.
		/// </summary>
		public VDListActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }




		protected override void Initialize()
		{
			base.Initialize();

			// If no inflater is available the method returns early and the header fields stay
			// null.
			LayoutInflater inflater = LayoutInflater.From(Context);
			if (inflater == null) return;

			// The list is passed as parent only for layout parameters; attachToRoot false keeps
			// the header detached until AddHeaderView.
			playListHeader = BaseView.GetInstance(inflater.Inflate(Resource.Layout.VDPlayListHeaderLayoutView, listview, attachToRoot: false));
			tvPlayListTitle = playListHeader.FindView<TextView>(Resource.Id.tvPlayListTitle);
			tvPlayListDescription = playListHeader.FindView<TextView>(Resource.Id.tvPlayListDescription);
			tvPlayListVideoCount = playListHeader.FindView<TextView>(Resource.Id.tvPlayListVideoCount);
			viewSeperator = playListHeader.FindView<View>(Resource.Id.viewSeperator);
		}

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			// The header is added only when VDHelper finds a playlist for this item, which also
			// makes InternalHandleDataTaskCompleted skip past it after loading.
			IPlayList playList = VDHelper.GetPlayList(this.ApplicationItem);
			if (playList != null)
			{
				ListView.AddHeaderView(playListHeader);

				// Empty title or description text leaves that label hidden.
				tvPlayListTitle.SetNormalText(playList.Title, visibleIfTextEmpty: false);
				tvPlayListDescription.SetNormalText(playList.Description, visibleIfTextEmpty: false);
				// Count and word go through a localized format; for example 1 gives "1 video",
				// while 0 or 5 give "0 videos" and "5 videos".
				tvPlayListVideoCount.SetNormalText(
					string.Format(L.S["{0} {1}"], playList.NumberOfVideos, playList.NumberOfVideos != 1 ? L.S["videos"] : L.S["video"])
				);
			}

			// Raw results are turned into list data by VDHelper.ProcessResult together with this
			// screen's item.
			AutoAssignDataSourceAsync<object>(result => VDHelper.ProcessResult(result, this.ApplicationItem));
        }

		public override void OnDestroyView()
		{
			// The header is destroyed and the reference cleared before the base tears down the
			// rest of the view.
			playListHeader.Destroy();
			playListHeader = null;

			base.OnDestroyView();
		}

		/// <summary>
		/// Raised from BindData when exactly one video is loaded, carrying the current item and the
		/// detail item that should replace it.
		/// </summary>
		public event EventHandler<ApplicationItemChangedEventArgs> OnReplaceApplicationItem;

		/// <summary>
		/// With a subscriber and exactly one video, the list is never drawn normally: the work goes
		/// through UIManager.Execute, builds the detail item and dispatches the replacement;
		/// without a subscriber, or with zero or several videos, normal binding runs.
		/// </summary>
		internal override void BindData()
		{
			if ((OnReplaceApplicationItem != null) && Data.Count() == 1)
			{
				UIManager.Execute(() =>
				{
					ApplicationItem detail = CreateVideoDetailItem(Data[0]);
					try
					{
						// The event arguments are passed as a factory pairing the current item
						// with the new detail item.
						OnReplaceApplicationItem.Dispatch(this, () => new ApplicationItemChangedEventArgs(this.ApplicationItem, detail));
					}
					catch
					{
						// If any handler throws, the list falls back to normal binding so the
						// screen is not left empty.
						base.BindData();
					}
				});
			}
			else
			{
				base.BindData();
			}
		}

		void DisplayVideo(IVideo video)
		{
			StartActivity(CreateVideoDetailItem(video));
		}

		/// <summary>
		/// Creates the VDDetailActivity child on first call, then each call refreshes it with the
		/// chosen video, a list copy of all loaded videos, this screen's sharing flag and the
		/// selected object before returning it.
		/// </summary>
		ApplicationItem CreateVideoDetailItem(IVideo video)
		{
			if (child == null)
			{
                child = VDHelper.CreateChild(ApplicationItem, typeof(VDDetailActivity));
            }

			VDHelper.UpdateChild(child, video, Data.ToList());
			child.AddProperty(IsSharingEnabledProperty, IsSharingEnabled);
			child.SetSelectedObject(video);

			return child;
		}

		protected override void DrawCell(int position, VDDefaultViewHolder<IVideo> view, IVideo item)
		{
			// The base fills title, duration and image; this adds the upload date and the view
			// count.
			base.DrawCell(position, view, item);

			view.TextViewPlacedAt.SetNormalText(item.UploadDate, visibleIfTextEmpty: false);
			// Only the singular or plural word is localized here; for example Views of 1 gives
			// "<formatted> view" and any other count gives "<formatted> views".
			view.TextViewNumberOfViews.SetNormalText(string.Format("{0} {1}", item.FormattedViews(), item.Views == 1 ? L.S["view"] : L.S["views"]));
		}

		protected override void ItemClick(VDDefaultViewHolder<IVideo> view)
		{
			base.ItemClick(view);
			DisplayVideo(view.DataObject);
		}

		/// <summary>
		/// After loading, when a header is attached and the list still exists, the selection moves
		/// to the first row after the header.
		/// </summary>
		protected override void InternalHandleDataTaskCompleted(object sender, EventArgs e)
		{
			base.InternalHandleDataTaskCompleted(sender, e);
			UIManager.Execute(() =>
			{
				if (!ListView.IsDestroyed() && ListView.HeaderViewsCount > 0)
				{
					ListView.SetSelectionAfterHeaderView();
				}
			});
		}

		public override void ApplyTheme()
		{
			base.ApplyTheme();

			tvPlayListTitle.SetTextColor(ApplicationItem.Style.TitleColor);
			tvPlayListDescription.SetTextColor(ApplicationItem.Style.BodyColor);
			tvPlayListVideoCount.SetTextColor(ApplicationItem.Style.SubTitleColor);

			// The separator under the header uses the style colour stored under
			// "CellAlternatingColor".
			viewSeperator.SetBackgroundColor(ApplicationItem.Style.Colors["CellAlternatingColor"]);
		}
	}

	#endregion

	#region PlayLists

	/// <summary>
	/// Lists playlists newest first, with sharing switched off; tapping one opens its videos in a
	/// child screen.
	/// </summary>
	class VDPlayListActivity : BaseList<IPlayList, LinearLayout, DWDoubleListItemWithImage<IPlayList>>
	{
		ApplicationItem child;

		internal override bool IsSharingEnabled { get { return false; } }

		/// <summary>
		/// Titles are HTML-decoded and stripped of tags; the subtitle uses the same localized video
		/// count format as the video list header.
		/// </summary>
		public VDPlayListActivity()
			: base(
				playlist => playlist.Title.HtmlDecode().RemoveHtmlTags(),
				playlist => string.Format(L.S["{0} {1}"], playlist.NumberOfVideos, playlist.NumberOfVideos != 1 ? L.S["videos"] : L.S["video"]),
				playlist => playlist.ThumbnailUrl,
				null,
				null,
				null,
				null,
				Resource.Layout.DWDefaultListItemLayout,
				Resource.Id.pageContainerList,
				2131361846,
				Resource.Layout.AMLoadMoreLayout,
				Resource.Id.empty_view_7f0801d0)
		{
			// Sorts by PublicationDate descending, so the newest playlist comes first.
			this.AddSortExpression(
				new SortExpression<IPlayList>(SortDirection.Descending, playlist => playlist.PublicationDate)
			);
		}

		public VDPlayListActivity(IntPtr ptr, JniHandleOwnership ownerShip) : base(ptr, ownerShip) { }

		public override void OnStart()
		{
			base.OnStart();
			// Loaded results are used as they are, and loading is requested again on every start.
			AutoAssignDataSourceAsync<List<IPlayList>>(x => x);
		}

		protected override void ItemClick(DWDoubleListItemWithImage<IPlayList> view)
		{
			base.ItemClick(view);

			// The child screen type is chosen only on the first tap; later taps reuse the cached
			// item and its type.
			if (child == null)
			{
                var childType = typeof(VDListActivity);

                // When this value does not yield an integer, the type stays VDListActivity; when
                // it does, Widget.FindView may return another type registered under
                // "InternalVideo", such as VDRssView with 2, and a null result keeps the default.
                int? displayType = MitaDex.Global.DBIntNull(this["weergave"]);
				if (displayType.HasValue)
                {
					childType = Widget.FindView("InternalVideo", displayType.Value) ?? childType;
                }
				

				child = VDHelper.CreateChild(this.ApplicationItem, childType);
			}

			// Every tap points the cached child at the tapped playlist before showing it.
			VDHelper.UpdateChild(child, this.ApplicationItem, view.DataObject);
			ShowChild(child, true);
		}
	}

	#endregion

	#region Main Menu

	/// <summary>
	/// Menu of child ApplicationItems, registered under "VideoNew" both with and without the extra
	/// value 1.
	/// </summary>
	[Widget("VideoNew")]
	[Widget("VideoNew", 1)]
	class VDSubMenuActivity : BaseList<ApplicationItem, LinearLayout, DWSingleListItemWithImage<ApplicationItem>>
	{
		ApplicationItem child;
		/// <summary>
		/// Read in ActivityDidWire and consulted by GetImage for every row.
		/// </summary>
		CMSList cmsList;

		public VDSubMenuActivity() : base(
			_item => _item.Caption,
			null,
			null,
			null,
			null,
			null,
			null,
			Resource.Layout.DWDefaultListItemLayout,
			Resource.Id.pageContainerList,
			Resource.Layout.AMSingleItemWithImageLayout,
			Resource.Layout.AMLoadMoreLayout,
			Resource.Id.empty_view_7f0801d0)
		{ }
		public VDSubMenuActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		protected override void ActivityDidWire()
		{
			base.ActivityDidWire();

			// Rows sort by Order and then by Caption, both ascending.
			this
				.AddSortExpression(new SortExpression<ApplicationItem>(SortDirection.Ascending, item => item.Order))
				.AddSortExpression(new SortExpression<ApplicationItem>(SortDirection.Ascending, item => item.Caption));

			cmsList = this.ApplicationItem.GetCMSList();

			// The row image is item.Image unless the CMS list has an entry with the same
			// application item id; among several matches the one with the lowest Order, then Name,
			// wins, so entries with Order 2 and 1 pick the one with 1.
			GetImage = (item) =>
			{
				string image = item.Image;
				CMSListContent _item = null;

				if (cmsList != null)
				{
					_item = cmsList.OrderBy(x => x.Order).ThenBy(x => x.Name).FirstOrDefault(x => x.ApplicationItemId == item.Id);
				}

				if (_item != null)
				{
					image = _item.ImageId;
				}

				return image;
			};


			// The loaded list of ApplicationItems is used unchanged.
			AutoAssignDataSourceAsync<List<ApplicationItem>>(result => result);
        }

        protected override void ItemClick(DWSingleListItemWithImage<ApplicationItem> view)
		{
			base.ItemClick(view);
			// Items with this widget id get a new VDListActivity item on each tap, set up by
			// VDHelper.YouTubeAsBlueBlock, and skip the cached child.
			if (string.Equals(view.DataObject.WidgetId, "B5E21D3F-132E-45E5-B724-A0DA0291289A", StringComparison.OrdinalIgnoreCase))
			{
                ApplicationItem videoPlaylist = VDHelper.CreateChild(ApplicationItem, typeof(VDListActivity));

                videoPlaylist.AddProperty(IsSharingEnabledProperty, IsSharingEnabled);
				VDHelper.YouTubeAsBlueBlock(videoPlaylist, view.DataObject);

				StartActivity(videoPlaylist);
				return;
			}

			// All other items share one cached child that is repointed on each tap.
			if (child == null)
			{
                child = VDHelper.CreateChild(ApplicationItem, typeof(VDListActivity));
            }
			VDHelper.UpdateChild(child, view.DataObject, this.ApplicationItem);

			// The tapped item's id is written as a string into the child's "datasourceIDFilter"
			// entry.
			child["datasourceIDFilter"] = view.DataObject.Id.ToString();
			child.AddProperty(IsSharingEnabledProperty, IsSharingEnabled);

			StartActivity(child);
		}

		[System.Reflection.Obfuscation(Exclude = true)]
		public static void PreInitializeWidget(ApplicationItem item)
		{
			// Passes the item together with the list, detail and playlist activity types to
			// VDHelper.PreInitializeWidget.
			VDHelper.PreInitializeWidget(item, typeof(VDListActivity), typeof(VDDetailActivity), typeof(VDPlayListActivity));
		}
	}



	#endregion

	/// <summary>
	/// Holds the views of one video cell; child views are looked up only in the constructor that
	/// receives a BaseView, so the other two constructors leave them null.
	/// </summary>
	class VDDefaultViewHolder<TObject> : DWViewHolder<TObject>
	{
		#region Properties

		public TextView TextViewTitle { get; private set; }
		public TextView TextViewDuration { get; private set; }
		public TextView TextViewPlacedAt { get; private set; }
		public TextView TextViewNumberOfViews { get; private set; }
		public DWImageView Image { get; private set; }
		public LinearLayout VideoInformation { get; private set; }

		#endregion


		public override BaseView View { get; set; }
		public override TObject DataObject { get; set; }
		public override object Tag { get; set; }

		#region Lifetime

		public VDDefaultViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
		public VDDefaultViewHolder(Style style) : base(style) { }
		public VDDefaultViewHolder(BaseView instance, Style style) : base(instance, style)
		{
			TextViewTitle = instance.FindView<TextView>(Resource.Id.TextViewTitle);
			TextViewDuration = instance.FindView<TextView>(Resource.Id.TextViewDuration);
			TextViewPlacedAt = instance.FindView<TextView>(Resource.Id.TextViewPlacedAt);
			TextViewNumberOfViews = instance.FindView<TextView>(Resource.Id.TextViewNumberOfViews);
			Image = instance.FindView<DWImageView>(Resource.Id.Image);
			// Cells ask for images at 250 by 150; VDRssView overrides this with 120 by 120 in
			// CreateCell.
			Image.RequestedDimensions = new System.Drawing.Size(250, 150);
			VideoInformation = instance.FindView<LinearLayout>(Resource.Id.llVideoInformation);
		}

		#endregion

		#region Style

		/// <summary>
		/// The title colour list gets selected and pressed entries only when SelectionTextColor
		/// exists; the entry with state 0 and TitleColor is added last in both cases.
		/// </summary>
		public override void ApplyTheme()
		{
			List<KeyValuePair<int, int>> stateColors = new List<KeyValuePair<int, int>>();

			if (Style.HasColor("SelectionTextColor", true))
			{
				stateColors.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StateSelected, Style.Colors["SelectionTextColor"])); // State for system/selected
				stateColors.Add(new KeyValuePair<int, int>(global::Android.Resource.Attribute.StatePressed, Style.Colors["SelectionTextColor"]));
			}

			stateColors.Add(new KeyValuePair<int, int>(0, Style.TitleColor));

			
			TextViewTitle.SetTextColor(ColorUtil.CreateColorStateList(stateColors.ToArray()));
			TextViewTitle.SetFont(Style, global::Android.Graphics.TypefaceStyle.Bold);


			TextViewPlacedAt.SetTextColor(Style.SubscriptColor);
			TextViewPlacedAt.SetFont(Style);

			TextViewDuration.SetTextColor(Style.SubscriptColor);
			TextViewDuration.SetFont(Style);

			TextViewNumberOfViews.SetTextColor(Style.SubscriptColor);
			TextViewNumberOfViews.SetFont(Style);

			// Only layouts that contain the video information block get its background set.
			if (VideoInformation != null)
			{
				global::Android.Graphics.Color background = Style.Colors["CellBackgroundColor"];
				global::Android.Graphics.Color alternatingBackground = Style.Colors["CellAlternatingBackgroundColor"];

				// The more opaque of the two cell colours wins; for example alpha 0 against alpha
				// 255 picks the 255 one, and equal alphas pick the alternating colour.
				VideoInformation.SetBackgroundColor(background.A > alternatingBackground.A ? background : alternatingBackground);
			}
		}

		#endregion

		public override void SetTitle(string value)
		{
			// The title is rendered as HTML and shown only when the string is not empty.
			TextViewTitle.SetHtmlText(value, showWhenStringNotNullOrEmpty: true);
		}

		public override void SetSubTitle(string value)
		{
			// The subtitle slot holds the duration and hides when empty.
			TextViewDuration.SetNormalText(value, visibleIfTextEmpty: false);
		}

		public override void SetImage(string imageUrl)
		{
			Image.ImageUrl = imageUrl;
		}
	}


	/// <summary>
	/// RSS version of the video list, registered under "InternalVideo" with 2 and "rss", using its
	/// own cell layout and square images.
	/// </summary>
	[Widget("InternalVideo", 2, "rss")]
	class VDRssView : VDListActivity
	{
		public VDRssView() : base(Resource.Layout.VDRssListItemLayout) { }
		public VDRssView(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership) { }

		protected override void CreateCell(VDDefaultViewHolder<IVideo> view)
		{
			base.CreateCell(view);
			view.Image.RequestedDimensions = new System.Drawing.Size(120, 120);
		}
	}
}
