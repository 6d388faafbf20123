/*
 * Shows the comments on one wall post as a list, with the post itself drawn as a list header. The
 * constructor installs shared title and image getters for the comment rows. UpdateViews hides the
 * container of a text-entry field, builds the header from FindPostItem and then starts VC without
 * awaiting it. Each comment row also gets a days-ago date and the commenter's name.
 */
namespace A {
    using System;
    using System.Linq;
    using Android.Net;
    using Android.Graphics;
    using Android.Content;
    using Android.Views;
    using Android.Widget;

	[MQF("FacebookComments",0, @"FacebookComments")]
	sealed partial class CommentsFragment : IN<FacebookModel.Comment, LinearLayout, FacebookCommentView<FacebookModel.Comment>> {
		/// <summary>
		/// Static and created on first construction, so every instance shares the same delegates;
		/// each constructor then copies them into GetTitle and GetImage.
		/// </summary>
		static Func<FacebookModel.Comment, string> GetFbCommentText;
		static Func<FacebookModel.Comment, string> GetFbCommentImage;

        public CommentsFragment() : base(2130903094, 2131427434, 2130903095, 2130903067, 2131427432) {
			if (GetFbCommentText == null)
				GetFbCommentText = (x) => x.message;
			GetTitle = GetFbCommentText;

			if (GetFbCommentImage == null)
				GetFbCommentImage = (x) => x.from.PictureUrl;
			GetImage = GetFbCommentImage;
		}

	    protected override void UpdateViews() {
            base.UpdateViews();
			var editText = FindViewById<EditText> (2131427548);
            // The field's parent is hidden rather than the field, and a layout without the field
            // is tolerated.
            if (editText != null)
                (editText.Parent as ViewGroup).Visibility = ViewStates.Gone;
			WrapHeader ();
            // The returned task is not awaited, so UpdateViews returns before VC finishes.
            VC<object>(null, true).ConfigureAwait(false);
        }

		/// <summary>
		/// Updates the list header.
		/// </summary>
        void WrapHeader() {
            // With no matching post, the list gets no header at all.
            var item = FindPostItem();
            if (item == null)
                return;
			var viewHeader = LayoutInflater.From (Activity).Inflate (2130903096, null);
            var fbpost = new ZHF (OA.Create (viewHeader));
			// The header is added to the list before its fields are filled in.
			listView.AddHeaderView (viewHeader);
            fbpost.DataObject = item;
			fbpost.ApplyTheme ();
            fbpost.HZ(item.message);
			fbpost.DateTime.Text = item.Date.ToDaysAgoDescription ();
			fbpost.ImageCaptionView.Text = item.PictureName ?? string.Empty;
			// The content type follows the picture: none gives G, a big picture B, any other
			// picture I; both picture cases also pass the picture to XZ.
			if (!item.HasPicture)
				fbpost.ContentType = ZHF.FilterType.G;
			else {
				if (item.BigPicture) {
					fbpost.ContentType = ZHF.FilterType.B;
                    fbpost.XZ(item.picture);
                } else {
					fbpost.ContentType = ZHF.FilterType.I;
                    fbpost.XZ(item.picture);
				}
			}
			fbpost.LikeCount.Text = item.LikeCount.ToString();
			fbpost.CommentCount.Text = item.CommentCount.ToString();
            fbpost.OnLinkClick = ResolveLink;
        }

		protected override void SetListItemView (int position, FacebookCommentView<FacebookModel.Comment> view, FacebookModel.Comment item) {
            base.SetListItemView(position, view, item);
			view.DateView.Text = item.Date.ToDaysAgoDescription ();
			view.UserView.Text = item.from.name;
		}

        /// <summary>
        /// Matches on the PostId value of the application item, the same key that
        /// FacebookWallFragment.OnComment passes when it opens this fragment; string.Equals here is
        /// ordinal and accepts nulls.
        /// </summary>
        bool IsPostItem(FacebookModel.WallMessage message) {
            return string.Equals(message.id, ApplicationItem[@"PostId"]);
        }

        void ResolveLink(string url) {
            RS(url);
        }
	}

}
