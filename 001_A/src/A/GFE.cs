/*
 * A view holder for a wall message row. The constructor looks up the row's child views once and
 * attaches click handlers. Setters take the message text and the image URL, and a layout mode
 * switches between two sections. Clicks on the caption or either image call OnLinkClick, and
 * clicks on the comment, info text and info image call OnCommentClick with the message. ApplyTheme
 * colors the views from ODL, and PDL tears them down; after PDL the view fields are null.
 */
using System;
using System.Drawing;
using Android.Runtime;
using FacebookModel;
using Java.Lang;
using Android.Views;
using Android.Widget;
using Android.App;
using Pelvedor;
using A;

namespace A
{
	internal sealed class GFE : Java.Lang.Object, WG<FacebookModel.WallMessage>, BG, ZB
	{
		#region Fields
		public TextView USE;
		public TextView XSE;
		public TextView ASE;
		TextView messageTextView;
		LinearLayout commentsSection;
		Pelvedor.DWImageView imageLink;
		Pelvedor.DWImageView imageLinkNew;
		ImageView infoImageButton;
		Style style;
		#endregion

		#region Properties
		public TextView ImageCaptionView { get; set; }
		public TextView DateTime { get; set; }
		#endregion
		public enum JFE
		{
			H,
			O,
			I,
			D
		}

		/// <summary>
		/// Starts at D, so assigning D first changes nothing and leaves containerLayout and
		/// imageLinkNew as the inflated layout set them.
		/// </summary>
		JFE layoutMode = JFE.D;

		/// <summary>
		/// Used by the Android runtime to wrap an existing Java object; no views are looked up.
		/// </summary>
		public GFE (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public GFE(RZ view) : this(view, null)
		{
		}

		public GFE(RZ view, Style style)
		{
			// ODL is set before View, so a null style falls back to one built from the row's own
			// context.
			ODL = (style != null) ? style : Style.Q(view.Context);
			View = view;
			messageTextView = view.W<TextView>(Resource.Id.newsContentTextView);
			DateTime = view.W<TextView>(Resource.Id.imageCaptionTextView);
			ImageCaptionView = view.W<TextView>(Resource.Id.placectroverlay);
			ImageCaptionView.Click += OnLinkViewClick;
			imageLinkNew = View.W<Pelvedor.DWImageView>(Resource.Id.imageLinkNew);
			// Only imageLinkNew gets a requested size of NDE.C(160) by 150 and a maximum height;
			// imageLink gets neither.
			imageLinkNew.RequestedDimensions = new Size(NDE.C(160), 150);
			imageLinkNew.SetMaxHeight(NDE.C(250));
			imageLinkNew.ImageScaleType = Pelvedor.DWImageView.CY.O;
			imageLinkNew.Click += OnLinkViewClick;
			imageLink = View.W<Pelvedor.DWImageView>(Resource.Id.imageLink);
			imageLink.ImageScaleType = Pelvedor.DWImageView.CY.O;
			imageLink.Click += OnLinkViewClick;
			commentsSection = View.W<LinearLayout>(Resource.Id.commentsSection);
			USE = view.W<TextView>(Resource.Id.commentsView);
			ASE = view.W<TextView>(Resource.Id.likesView);
			XSE = view.W<TextView>(Resource.Id.infoButton);
			// The comment label text comes from the DCL.D string table; ASE, the likes view, gets
			// no click handler.
			USE.Text = DCL.D[GPO.O(192227)];
			infoImageButton = View.W<ImageView>(Resource.Id.infoImageButton);
			USE.Click += OnCommentButtonClick;
			XSE.Click += OnCommentButtonClick;
			infoImageButton.Click += OnCommentButtonClick;
		}


		#region Properties.IWallItem<WallMessage>

		public object Tag { get; set; }

		public RZ View { get; set;}


		public WallMessage DataObject { get; set;}

		#endregion

		#region Properties.IStylable

		public Style ODL {
			// With no explicit style, Style.Q runs on every read; once PDL has cleared View, it
			// receives a null context.
			get { return style ?? Style.Q(View?.Context); }
			set { style = value; }
		}
		#endregion

		#region Properties.IWallCommentable

		public Action<WallMessage> OnCommentClick { get; set;}
		public Action<string> OnLinkClick { get; set;}
		public JFE WSL
		{
			get { return layoutMode;}
			set { 
				if (value != layoutMode) {
					switch(value) {
					case JFE.H:
						View.W<View>(Resource.Id.containerLayout).Visibility = ViewStates.Visible;
						View.W<View>(Resource.Id.imageLinkNew).Visibility = ViewStates.Gone;
						break;

					case JFE.O:
						View.W<View>(Resource.Id.containerLayout).Visibility = ViewStates.Gone;
						View.W<View>(Resource.Id.imageLinkNew).Visibility = ViewStates.Visible;
						break;

					default:
						View.W<View>(Resource.Id.containerLayout).Visibility = ViewStates.Gone;
						View.W<View>(Resource.Id.imageLinkNew).Visibility = ViewStates.Gone;
						break;
					};

					layoutMode = value;
				}
			}
		}

		#endregion


		#region Methods
		#region Methods.UpdateMessageLabel
		public void IDL(string text)
		{
			messageTextView.Text = text;
		}
		#endregion

		#region Methods.UpdateComment
		public void MDL(string comment) {}
		#endregion

		#region Methods.UpdateImage
		public void DDL(string imageUrl)
		{
			if (WSL == JFE.O)
				imageLinkNew.ImageUrl = imageUrl;
			else
				imageLink.ImageUrl = imageUrl;
		}
		#endregion

		#region Methods.IStylable

		public void ApplyTheme()
		{
			messageTextView.SetTextColor(ODL.BodyColor);
			messageTextView.SetLinkTextColor(ODL.LinkColor);
			messageTextView.Q (ODL, string.Empty);
			DateTime.SetTextColor(ODL.SubscriptColor);
			DateTime.Q(ODL, string.Empty);
			commentsSection.SetBackgroundColor(ODL.Q[GPO.O(102376)]);
			Android.Graphics.Color colorButton = ODL.Q[GPO.O(84117)];
			var drawableShare = View.W<ImageView>(Resource.Id.shareImageView).Drawable.Q<Android.Graphics.Drawables.Drawable>(colorButton, false);
			var drawableInfo = View.W<ImageView>(Resource.Id.infoImageButton).Drawable.Q<Android.Graphics.Drawables.Drawable>(colorButton, false);
			// USE, ASE and XSE share the button color taken from the style's Q table.
			USE.SetTextColor(colorButton);
			USE.Q(ODL, string.Empty);
			ASE.SetTextColor(colorButton);
			ASE.Q(ODL, string.Empty);
			XSE.SetTextColor(colorButton);
			XSE.Q(ODL, string.Empty);
			ImageCaptionView.SetTextColor(ODL.SubscriptColor);
			ImageCaptionView.Q(ODL, string.Empty);
		}
		#endregion

		#region Methods.OnXButtonClick

		void OnCommentButtonClick(object sender, global::System.EventArgs e) {
			if (OnCommentClick != null)
				OnCommentClick(DataObject);
		}
		void OnLinkViewClick(object sender, global::System.EventArgs e)
		{
			// link takes priority, and source is used only when link is null.
			if (OnLinkClick != null)
				OnLinkClick(DataObject.link ?? DataObject.source);
		}
		#endregion

		#region Methods.IUnlockViewLifecycle

		public void VDL(){}

		public void PDL()
		{
			// Handlers are detached before the views are released, because the detach methods need
			// the view references that the lines below set to null.
			ImageCaptionView.NotDisposed<TextView>(DetachImageCaptionClick);
			imageLinkNew.NotDisposed<Pelvedor.DWImageView>(DetachImageLinkNewClick);
			imageLink.NotDisposed<Pelvedor.DWImageView>(DetachImageLinkClick);
			XSE.NotDisposed<TextView>(DetachInfoButtonClick);
			infoImageButton.NotDisposed<ImageView>(DetachInfoImageButtonClick);
			USE.NotDisposed<TextView>(DetachCommentsClick);
			// Each view is released with J and then its reference is cleared.
			if (View != null) { View.J(); View = null; }
			if (USE != null) { USE.J(); USE = null; }
			if (XSE != null) { XSE.J(); XSE = null; }
			if (ASE != null) { ASE.J(); ASE = null; }
			if (messageTextView != null) { messageTextView.J(); messageTextView = null; }
			if (commentsSection != null) { commentsSection.J(); commentsSection = null; }
			if (ImageCaptionView != null) { ImageCaptionView.J(); ImageCaptionView = null; }
			if (DateTime != null) { DateTime.J(); DateTime = null; }
			if (imageLink != null) { imageLink.J(); imageLink = null; }
			if (imageLinkNew != null) { imageLinkNew.J (); imageLinkNew = null; }
			// Clearing the data and callbacks drops the references to the message and to the
			// owner's delegates.
			Tag = null;
			DataObject = null;
			OnCommentClick = null;
			OnLinkClick = null;
		}
		#endregion
		#region Methods.DisposeAware

		/// <summary>
		/// Each detach method removes exactly the handler the constructor attached to that view:
		/// the link handler for the caption and both images, and the comment handler for the info
		/// text, the info image and the comments view.
		/// </summary>
		void DetachImageCaptionClick(TextView view) => view.Click -= OnLinkViewClick;

		void DetachImageLinkNewClick(Pelvedor.DWImageView view) => view.Click -= OnLinkViewClick;

		void DetachImageLinkClick(Pelvedor.DWImageView view) => view.Click -= OnLinkViewClick;

		void DetachInfoButtonClick(TextView view) => view.Click -= OnCommentButtonClick;

		void DetachInfoImageButtonClick(ImageView view) => view.Click -= OnCommentButtonClick;

		void DetachCommentsClick(TextView view) => view.Click -= OnCommentButtonClick;
		#endregion

		#endregion
	}
}
