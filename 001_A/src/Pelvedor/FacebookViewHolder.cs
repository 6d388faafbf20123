/*
 * Binds one wall message from the Facebook model to a list row and relays taps on that row to
 * callbacks the owner sets. The constructor looks up every child view and subscribes the click
 * handlers, and ApplyTheme colours those views from the resolved Style. The owner sets
 * ViewImageType before calling SetImage, because the image URL is routed by the current layout
 * mode. Caption and image taps go through LinkClick to OnLinkClick, while the comment label, count
 * and icon go through CommentClick to OnCommentClick. Cleanup unsubscribes the handlers first,
 * then destroys the views and drops every reference.
 */
using System;
using Android.Widget;
using System.Drawing;
using Android.Content;

namespace Pelvedor
{
	class FacebookViewHolder : Java.Lang.Object, IViewHolder<FacebookModel.WallMessage>, IApplyTheme
	{
		public TextView commentText;
		public TextView commentCount;
		public TextView likeCount;
		TextView Title;
		LinearLayout LikeBar;
		DWImageView imageView;
		DWImageView bigImageView;
		ImageView commentIcon;
		/// <summary>
		/// Stays null unless a style is assigned, so the Style getter can fall back to one fetched
		/// for the view's context.
		/// </summary>
		Style _style = null;

		public object Tag { get; set; }

		public BaseView View { get; set; }

		public FacebookModel.WallMessage DataObject { get; set; }

		public TextView ImageCaptionView { get; set; }
		public TextView DateTime { get; set; }

        public Style Style
        {
            // The fallback is evaluated again on every read while no style is stored, and gets a
            // null context when View is not set yet.
            get { return _style ?? Style.FetchByContext(View != null ? View.Context : null); }
            set { _style = value; }
        }

		public Action<FacebookModel.WallMessage> OnCommentClick { get; set; } 
		public Action<string> OnLinkClick { get; set; } 

		public enum ViewType
		{
			Image = 0,
			BigImage = 1,
			NoImage = 2,
			NotDefined = 3
		}

		#region "IMAGE"
		/// <summary>
		/// Starts as NotDefined, so the first assignment of any other mode always changes the
		/// layout, even NoImage.
		/// </summary>
		ViewType viewType = ViewType.NotDefined;
		public ViewType ViewImageType
		{
			get { return viewType; }
			set{
				// Assigning the current mode again skips the view lookups. NotDefined falls into
				// the default branch, which hides both image areas just like NoImage.
				if (value != viewType) {
					switch (value) {
					case ViewType.Image:
						View.FindView<global::Android.Views.View> (Resource.Id.imageLayout).Visibility = global::Android.Views.ViewStates.Visible;
						View.FindView<global::Android.Views.View> (Resource.Id.bigImage).Visibility = global::Android.Views.ViewStates.Gone;
						break;
					case ViewType.BigImage:
						View.FindView<global::Android.Views.View> (Resource.Id.imageLayout).Visibility = global::Android.Views.ViewStates.Gone;
						View.FindView<global::Android.Views.View> (Resource.Id.bigImage).Visibility = global::Android.Views.ViewStates.Visible;
						break;
					case ViewType.NoImage:
					default:
						View.FindView<global::Android.Views.View> (Resource.Id.imageLayout).Visibility = global::Android.Views.ViewStates.Gone;
						View.FindView<global::Android.Views.View> (Resource.Id.bigImage).Visibility = global::Android.Views.ViewStates.Gone;
						break;
					}
					viewType = value;
				}
			}
		}
		#endregion

		#region IViewHolder implementation
		public void SetTitle(string value)
		{
			Title.Text = value;
		}

		public void SetSubTitle(string value)
		{
		}
			
		/// <summary>
		/// Reads the mode that is current at call time. In BigImage mode the URL goes to the large
		/// view, and in every other mode, including NotDefined, it goes to the small imageView.
		/// </summary>
		public void SetImage (string imageUrl)
		{
			if (this.ViewImageType == ViewType.BigImage) {
				this.bigImageView.ImageUrl = imageUrl;
			}
			else this.imageView.ImageUrl = imageUrl;
		}
		#endregion

		#region IApplyTheme
		public void ApplyTheme()
		{
			// Titel
			Title.SetTextColor(Style.BodyColor);
			Title.SetLinkTextColor(Style.LinkColor);
			Title.SetFont(Style);

			// Datum
			DateTime.SetTextColor(Style.SubscriptColor);
			DateTime.SetFont(Style);

			// Looks up colours by string key in the style's colour table, and ControlTextColor is
			// reused for the icons and all three like-bar labels.
			LikeBar.SetBackgroundColor(Style.Colors["ControlBackgroundColor"]);
			var textColor = Style.Colors["ControlTextColor"];
			// Imageview1 is the same view as commentIcon, so the comment icon is tinted here along
			// with Imageview2.
			View.FindView<global::Android.Widget.ImageView>(Resource.Id.Imageview2).Drawable.SetColor(textColor, false);
			View.FindView<global::Android.Widget.ImageView>(Resource.Id.Imageview1).Drawable.SetColor(textColor, false);

			// Commentaar
			commentText.SetTextColor(textColor);
			commentText.SetFont(Style);

			//Likes
			likeCount.SetTextColor(textColor);
			likeCount.SetFont(Style);

			// Aantal comments
			commentCount.SetTextColor(textColor);
			commentCount.SetFont(Style);

			//Image Caption
			ImageCaptionView.SetTextColor(Style.SubscriptColor);
			ImageCaptionView.SetFont(Style);
		}
		#endregion


		public FacebookViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public FacebookViewHolder(BaseView instance) : this(instance, null)
		{ 
		}

		/// <summary>
		/// A null style falls back to the one fetched for the row's own context. The view lookups
		/// need the row layout to hold all the listed ids, and the handlers subscribed here are the
		/// ones Cleanup later removes.
		/// </summary>
		public FacebookViewHolder(BaseView instance, Style style)
		{
			this.Style = style ?? Style.FetchByContext(instance.Context);                           
			this.View = instance;
			Title = instance.FindView<TextView> (Resource.Id.Title);
			DateTime = instance.FindView<TextView> (Resource.Id.DateTime);
			ImageCaptionView = instance.FindView<TextView> (Resource.Id.ImageCaptionView);
			ImageCaptionView.Click += LinkClick;
			bigImageView = View.FindView<DWImageView>(Resource.Id.bigImage);
			// Only the width goes through the device pixel conversion, while the height of 150 is
			// passed as is.
			bigImageView.RequestedDimensions = new System.Drawing.Size(Util.ConvertiPhonePixelsToThisDevicePixels(160), 150);
			bigImageView.SetMaxHeight(Util.ConvertiPhonePixelsToThisDevicePixels(250));
			bigImageView.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
			bigImageView.Click += LinkClick ;

			imageView =View.FindView<DWImageView> (Resource.Id.imageView);
			imageView.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
			imageView.Click += LinkClick ;

			LikeBar = View.FindView<LinearLayout> (Resource.Id.LikeBar);
			commentText = instance.FindView<TextView> (Resource.Id.commentText);
			likeCount = instance.FindView<TextView> (Resource.Id.likecount);
			commentCount = instance.FindView<TextView> (Resource.Id.comments);
			commentText.Text = L.S["Comments"];
			commentIcon = View.FindView<ImageView>(Resource.Id.Imageview1);
			commentText.Click += CommentClick;
			commentCount.Click += CommentClick;
			commentIcon.Click += CommentClick;

		}

		/// <summary>
		/// Passes whatever DataObject is bound at tap time, and does nothing when no handler is
		/// set.
		/// </summary>
		void CommentClick (object sender, EventArgs e)
		{
			if(null != OnCommentClick)OnCommentClick.Invoke(DataObject);
		}

		/// <summary>
		/// Sends the message's link, or its source when link is null, so DataObject must be bound
		/// before an image or caption can be tapped.
		/// </summary>
		void LinkClick (object sender, EventArgs e)
		{
			if(null != OnLinkClick)OnLinkClick.Invoke(DataObject.link ?? DataObject.source);
		}

		#region IApplyDesignerTheme implementation

		public void ApplyDesignerTheme()
		{
		}

		#endregion

		/// <summary>
		/// Handlers are removed before the fields are nulled, because a field set to null can no
		/// longer be used to unsubscribe. likeCount, Title, LikeBar and DateTime had no handlers
		/// and are only destroyed.
		/// </summary>
		public void Cleanup()
		{

			ImageCaptionView.NotDisposed(v =>
				{
					v.Click -= LinkClick;
				});

			bigImageView.NotDisposed(v =>
				{
					v.Click -= LinkClick;
				});

			imageView.NotDisposed(v =>
				{
					v.Click -= LinkClick;
				});

			commentCount.NotDisposed(v =>
				{
					v.Click -= CommentClick;
				});

			commentIcon.NotDisposed(v =>
				{
					v.Click -= CommentClick;
				});

			commentText.NotDisposed(v =>
				{
					v.Click -= CommentClick;
				});

			if(null != View)
			{
				View.Destroy();
				View = null;
			}

			if(null != commentText)
			{
				commentText.Destroy();
				commentText = null;
			}

			if(null != commentCount)
			{
				commentCount.Destroy();
				commentCount = null;
			}

			if(null != likeCount)
			{
				likeCount.Destroy();
				likeCount = null;
			}

			if(null != Title)
			{
				Title.Destroy();
				Title = null;
			}

			if(null != LikeBar)
			{
				LikeBar.Destroy();
				LikeBar = null;
			}

			if(null != ImageCaptionView)
			{
				ImageCaptionView.Destroy();
				ImageCaptionView = null;
			}

			if(null != DateTime)
			{
				DateTime.Destroy();
				DateTime = null;
			}

			if(null != imageView)
			{
				imageView.Destroy();
				imageView = null;
			}

			if(null != bigImageView)
			{
				bigImageView.Destroy();
				bigImageView = null;
			}

			// Drops the bound message and callbacks so the holder no longer holds the owner or the
			// data.
			Tag = null;
			DataObject = null;
			OnCommentClick = null;
			OnLinkClick = null;
		}


	}
}
