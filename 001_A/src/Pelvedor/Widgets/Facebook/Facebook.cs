/*
 * Shows a Facebook page's wall messages as a list, with a profile header above it. Once the
 * activity is wired, the account from the "account" property is looked up, and the result is
 * handled on the UI thread. A failed lookup shows its error as empty text. A successful one stores
 * the user, starts loading the data source, builds the header once and fills it. Header parts are
 * kept in fields so FillHeaderView can update them and OnDestroyView can destroy them, which lets
 * the next view build a fresh header. Tapping a row's comment control opens a FacebookComments
 * child and flags the list for reloading on resume.
 */
using System;
using System.Json;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using D = Android.Util.DisplayMetricsDensity;
using LayoutParams = Android.Views.ViewGroup.LayoutParams;

namespace Pelvedor.Widgets.Facebook
{
    [Widget("Facebook", 0)]
    class Facebook : BaseList <FacebookModel.WallMessage, LinearLayout, FacebookViewHolder>
    {
        /// <summary>
        /// Built once per view; null means the header must still be built and added to the list.
        /// </summary>
        View header;
		/// <summary>
		/// Last user info that loaded; while it is set, a later failed lookup leaves the header as
		/// it is.
		/// </summary>
		FacebookModel.User userInfo;
        /// <summary>
        /// Set when the comments screen is opened, so OnResume rebinds the list once on return.
        /// </summary>
        bool refreshDataOnResume;
        
        /// <summary>
        /// Header parts come from the inflated compact layout or are created in code for the cover
        /// layout; coverImage is only set in the cover case.
        /// </summary>
        TextView userLabel;
        TextView likeLabel;
        TextView talkLabel;
        DWImageView userImage;
        DWImageView coverImage;

        public Facebook () : base (Resource.Layout.WallMessageView_7f0a004e, Resource.Id.pageContainerList, Resource.Layout.facebookmessage_7f0a003a, Resource.Layout.WallMessageItemView_7f0a001d, Resource.Id.empty_view_7f0801d0)
        {
            // Row titles come from the message text.
            GetTitle = bla => bla.Message;
        }
        
        protected override void ActivityDidWire ()
        {
            base.ActivityDidWire ();

            if(listview.IsDestroyed() || ApplicationItem == null)
               return;
            
            // We want to controll the clicks.
            listview.Clickable = false;

            // The parsed name is also stored as the item's key value; an empty result skips the
            // lookup and everything that depends on it.
            var account = Validation.TryParseFacebookName (this ["account"]);
            ApplicationItem.KeyValue = account;
            
            if (!string.IsNullOrEmpty (account)) 
			{
				FacebookDataConnector.Instance.GetUserInfo (account, (user, error) => 
				{
					// The callback is moved to the UI thread, and the widget or its view may be
					// gone by then, hence the disposed and destroyed checks.
					UIManager.Execute (() => 
					{
						if(this.IsDisposed() || View.IsDestroyed())
							return;

						// Every result is taken while no user is loaded, so a first failure shows
						// the error; once a user is loaded, a failure is dropped and the existing
						// header stays.
						if (userInfo == null || user != null) 
						{
							try 
							{
								HideBusyView ();

								if (user == null) {
									EmptyText = error;
									ShowEmptyView ();
								} 
								else {
									HideEmptyView ();

									userInfo = user;
									
									// The user id is stored on the item before the data source
									// load starts; that load is not awaited.
									if (ApplicationItem != null)
										ApplicationItem ["id"] = user.id;

									AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);

									// Only the first successful result adds a header; later ones
									// refill the same header.
									if (header == null) 
									{
										header = MakeHeader(user);
										
										ListView.NotDestroyed (l => l.AddHeaderView (header));
									}

									FillHeaderView (header, user);
								}
							} 
							catch (System.Exception ex) 
							{
								System.Log.Info("adding facebook header failed:\n{0}", ex);
							}
						}
					});
				});
			}
        }

        public override void OnResume ()
        {
            base.OnResume ();
            EmptyText = L.S["There are no messages."];
            
            // The flag is cleared before binding, so only the first resume after opening comments
            // reloads.
            if (refreshDataOnResume) {
                refreshDataOnResume = false;
                BindData ();
            }
        }

        public override void OnDestroyView ()
        {
            // Each header part is destroyed and nulled so a new view rebuilds the header; clearing
            // userInfo lets the next lookup show its error again if it fails.
            if (header != null) {
                header.Destroy();
                header = null;
            }

            if (userLabel != null) {
                userLabel.Destroy ();
                userLabel = null;
            }

            if (likeLabel != null) {
                likeLabel.Destroy ();
                likeLabel = null;
            }

            if (talkLabel != null) {
                talkLabel.Destroy ();
                talkLabel = null;
            }

            if (userImage != null) {
                userImage.Destroy ();
                userImage = null;
            }

            if (coverImage != null) {
                coverImage.Destroy ();
                coverImage = null;
            }
            
            userInfo = null;
            
            base.OnDestroyView ();
        }
        
        /// <summary>
        /// Inflates the compact layout when the user has no cover source, otherwise builds a cover
        /// layout in code. Sizes are given in iPhone pixels and converted for this device.
        /// </summary>
        protected View MakeHeader (FacebookModel.User user)
        {
            View view = null;
            FrameLayout.LayoutParams layout;

            if (user.cover == null || string.IsNullOrEmpty (user.cover.source)) {
                view = LayoutInflater.From (Context).Inflate (Resource.Layout.FacebookProfileCompackView, listview, false);
            
                userLabel = view.FindViewById <TextView> (Resource.Id.lblTitle);
                likeLabel = view.FindViewById <TextView> (Resource.Id.textViewAdditionalInformation_7f080026);
                talkLabel = view.FindViewById <TextView> (Resource.Id.lblCount_7f080027);
                userImage = view.FindViewById <DWImageView> (Resource.Id.imgLogo_7f080012);
            }
            else {
                var frame = new FrameLayout (Context);
                var container = new LinearLayout (Context);
                
                container.Orientation = Orientation.Vertical;
                
                // The container holding the cover space and labels is pinned to the bottom of the
                // frame, and the picture and logo are overlaid later.
                frame.AddView (container, new FrameLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent) { 
                    Gravity = GravityFlags.Bottom, 
                });

                var coverSpace = new FrameLayout (Context);

                // The cover area is 118 iPhone pixels tall; the image inside can be taller and is
                // moved up through its top margin.
                container.AddView (coverSpace, new LayoutParams (LayoutParams.MatchParent, 118.ConvertiPhonePixelsToThisDevicePixels ()));
                
                coverImage = new DWImageView (Context);
                coverImage.ImageScaleType = DWImageView.DWScaleType.AutoAdjustHeight;
                coverImage.SetAdjustViewBounds (true);
                
                coverSpace.AddView (coverImage, layout = new FrameLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent) { 
                    Gravity = GravityFlags.Top, 
                });
                
                // Example: a 640x480 cover gives density 2, so the 118-pixel area covers 236 image
                // pixels. With offset_y 50, the offset is (480-236)*0.5 = 122, and the top margin
                // becomes -61 iPhone pixels. offset_y 0 keeps the top; 100 shifts by the whole
                // overflow.
                coverImage.OnImageChanged += (object sender, bool gotIt, Drawable image) => {
                    if (gotIt) {
                        var density = image.IntrinsicWidth / 320.0f;
                        var imageOffset = (image.IntrinsicHeight - 118 * density) * user.cover.offset_y * 0.01f;
                        layout.TopMargin = ((int)(-imageOffset / density)).ConvertiPhonePixelsToThisDevicePixels ();
                    }
                };
                
                var userImageFrame = new FrameLayout (Context);
                
                // A white 99x99 box at (16,68) sits behind the 95x95 picture at (18,70), leaving a
                // 2-pixel white border.
                frame.AddView (userImageFrame, new FrameLayout.LayoutParams (99.ConvertiPhonePixelsToThisDevicePixels (), 99.ConvertiPhonePixelsToThisDevicePixels ()) { 
                    Gravity = GravityFlags.Left | GravityFlags.Top, 
                    TopMargin = 68.ConvertiPhonePixelsToThisDevicePixels (), 
                    LeftMargin = 16.ConvertiPhonePixelsToThisDevicePixels () 
                });
                
                userImageFrame.SetBackgroundColor (Color.White);
                
                userImage = new DWImageView (Context);
                userImage.SetBackgroundColor (Color.Transparent);
                
                
                frame.AddView (userImage, new FrameLayout.LayoutParams (95.ConvertiPhonePixelsToThisDevicePixels (), 95.ConvertiPhonePixelsToThisDevicePixels ()) { 
                    Gravity = GravityFlags.Left | GravityFlags.Top, 
                    TopMargin = 70.ConvertiPhonePixelsToThisDevicePixels (), 
                    LeftMargin = 18.ConvertiPhonePixelsToThisDevicePixels () 
                });
                
                // The logo strip starts at 167, right under the picture box's bottom edge (68+99).
                var FBlogo = new FrameLayout.LayoutParams (99.ConvertiPhonePixelsToThisDevicePixels (), 16.ConvertiPhonePixelsToThisDevicePixels ()) {
                    Gravity = GravityFlags.Left | GravityFlags.Top, 
                    TopMargin = 167.ConvertiPhonePixelsToThisDevicePixels (), 
                    LeftMargin = 16.ConvertiPhonePixelsToThisDevicePixels ()
                };
                DWImageView fb = new DWImageView (Context);
                fb.SetImageResource (Resource.Drawable.fb_cover_slider);
                fb.SetScaleType (ImageView.ScaleType.FitXy);
               
                frame.AddView (fb, FBlogo);

                // Reserved space in pixels for user image and label.
                int reservedSpace = 128.ConvertiPhonePixelsToThisDevicePixels ();
                
                userLabel = new TextView (Context);
                // Labels start at reservedSpace so they clear the picture box, which ends at 16+99
                // = 115.
                container.AddView (userLabel, new LinearLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent) { LeftMargin = reservedSpace });
                userLabel.TextSize = 16;
                
                likeLabel = new TextView (Context);
                container.AddView (likeLabel, new LinearLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent) { LeftMargin = reservedSpace });
                likeLabel.TextSize = 12;
                
                talkLabel = new TextView (Context);
                container.AddView (talkLabel, new LinearLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent) { LeftMargin = reservedSpace, BottomMargin = 5 });
                talkLabel.TextSize = 12;
                
                view = frame;
            }

            return view;
        }

        void CommentClick (FacebookModel.WallMessage message)
        {
            // The child receives the post id as its "post" argument.
            var itm = ApplicationItem.CreateChild (L.S["Comments"], typeof(FacebookComments), true,null,new System.Collections.Generic.KeyValuePair<string, string>("post", message.id)).CopyProperties();
            itm.Widget = "FacebookComments";
            refreshDataOnResume = true;
            StartActivity (itm);
        }

        void FillHeaderView (View header, FacebookModel.User user)
        {

			// Logs which of the two is null, along with the account.
			if(user == null  ||  header == null)
			{
				System.Log.Info("Facebook user '{2}' is null: 'header == null: {0} || user == null: {1}'",header == null,user == null, this["account"]);
				return;
			}

			header.SetBackgroundColor(ApplicationItem.Style.Colors["CellAlternatingBackgroundColor"]);

			userLabel.SetTextColor(ApplicationItem.Style.TitleColor);
			userLabel.Text = user.name;
			userLabel.SetFont(ApplicationItem.Style);
			// The like and talk labels are only written when the counts exceed 0 and 1; otherwise
			// they keep the text they already had.
			if (user.fan_count > 0) {
				var label = likeLabel;
				label.SetTextColor (ApplicationItem.Style.SubscriptColor);
				label.SetFont (ApplicationItem.Style);
				label.Text = string.Format (L.S["{0} people like this"], user.fan_count);
			}
            
			if (user.talking_about_count > 1) {
				var label = talkLabel;
				label.SetTextColor (ApplicationItem.Style.SubscriptColor);
				label.SetFont (ApplicationItem.Style);
				label.Text = string.Format (L.S["{0} talk about this"], user.talking_about_count);
			}

			userImage.SetScaleType (ImageView.ScaleType.CenterCrop);
			// The picture URL is built from the user id. The cover is set only when the cover
			// layout was built and the user has a cover source.
			userImage.ImageUrl = FacebookDataConnector.Instance.LargePictureUrl (user.id);
			if (user.cover != null && !string.IsNullOrEmpty (user.cover.source) && coverImage != null) {
				coverImage.ImageUrl = user.cover.source;
			}

        }
        
		public override void ApplyTheme ()
		{
			base.ApplyTheme ();
			
			// Rows are drawn with no divider between them.
			ListView.DividerHeight = 0;
		}

        protected override void DrawCell (int position, FacebookViewHolder view, FacebookModel.WallMessage item)
        {
			// A null item or holder is logged and the row is left undrawn.
			if(item == null || view == null)
			{
				System.Log.Info("DrawCell wallmessage is null of user '{2}': 'View == null: {0} || Item == null: {1}'",view == null,item == null,this["account"]);
				return;
			}

            base.DrawCell (position, view, item);

            view.DateTime.Text = item.Date.ParseShortDate ();
            view.ImageCaptionView.Text = item.PictureName ?? string.Empty;
            
			// Without a picture, the image is hidden. Otherwise BigPicture chooses the large or
			// normal image type, and the picture is set in both cases.
			if (item.HasPicture == false) {
                view.ViewImageType = FacebookViewHolder.ViewType.NoImage;
            } else if (item.BigPicture) {
                view.ViewImageType = FacebookViewHolder.ViewType.BigImage;
                view.SetImage (item.picture);
            } else {
                view.ViewImageType = FacebookViewHolder.ViewType.Image;
                view.SetImage (item.picture);
            }
            view.likeCount.Text = item.LikeCount.ToString ();
            view.commentCount.Text = item.CommentCount.ToString ();
            // Handlers are set on every draw, so the holder always calls back into this widget.
            view.OnCommentClick = CommentClick;
            view.OnLinkClick = url => TryOpenUrl (url);
        }
    }
}
