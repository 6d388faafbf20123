/*
 * Shows a list of Facebook comments with one extra header item above them. The constructor sets
 * each comment's title to its message text and its image to the author's picture URL. The ERZ
 * override hides the comment entry row, inflates and fills the header from the item SID() returns,
 * and then starts a ZDD load. NRZ adds the date and author name to each row through
 * FacebookCommentViewHolder, which takes its text colours from the style it is given.
 */
using System.Linq;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace A
{
    [OD("FacebookComments", 0, "FacebookComments")]
    sealed class FacebookCommentsAdapter : XQ<FacebookModel.Comment, LinearLayout, FacebookCommentViewHolder<FacebookModel.Comment>>
    {
        public FacebookCommentsAdapter() : base(2130903096, 2131493001, 2130903097, 2130903069, 2131492999)
        {
            GetTitle = comment => comment.message;
            GetImage = comment => comment.from.PictureUrl;
        }

        protected override void ERZ()
        {
            base.ERZ();
            var commentBox = HID<EditText>(2131493117);
            // This hides the entry box's parent, so the whole container disappears, not just the
            // box. If the box is not found, nothing is hidden.
            if (commentBox != null)
                (commentBox.Parent as ViewGroup).Visibility = ViewStates.Gone;
            GetHeader();
            // The task is stored but not awaited, so ERZ returns before the load finishes.
            var task = ZDD<object>(null, true).ConfigureAwait(false);
        }

        private void GetHeader()
        {
            var header = SID();
            // When SID() gives null, no header view is added and the list shows comments only.
            if (header == null)
                return;
            var view = Android.Views.LayoutInflater.From(((FY)this).SID).Inflate(2130903098, (ViewGroup)null);
            var item = new BXZ(UQ.U(view));
            SID.AddHeaderView(view);
            item.DataObject = header;
            item.ApplyTheme();
            item.ZXD(header.message);
            item.DateTime.Text = DPZ.C(header.Date);
            item.ImageCaptionView.Text = header.PictureName ?? string.Empty;
            // There are three layouts. A header with no picture uses D, and a big picture uses Z.
            // Any other picture uses X, and both picture cases load the image through DXD.
            if (!header.HasPicture)
                item.SID = BXZ.GXZ.D;
            else
            if (header.BigPicture)
            {
                item.SID = BXZ.GXZ.Z;
                item.DXD(header.picture);
            }
            else
            {
                item.SID = BXZ.GXZ.X;
                item.DXD(header.picture);
            }
            item.MY.Text = header.LikeCount.ToString();
            item.PY.Text = header.CommentCount.ToString();
            // Link taps inside the header are passed to SID on the adapter's FY side.
            item.OnLinkClick = OnLinkClicked;
        }

        protected override void NRZ(int position, FacebookCommentViewHolder<FacebookModel.Comment> holder, FacebookModel.Comment comment)
        {
            // The base handling runs first, and then this method sets the date and author fields.
            base.NRZ(position, holder, comment);
            holder.DateView.Text = DPZ.C(comment.Date);
            holder.UserView.Text = comment.from.name;
        }

        bool IsHeaderMessage(FacebookModel.WallMessage message)
            => string.Equals(message.id, ApplicationItem[EUG.Z(127115)]);

        void OnLinkClicked(string link)
        {
            var handled = ((FY)this).SID(link);
        }
    }

    sealed class FacebookCommentViewHolder<T> : TF<T>
    {
        public FacebookCommentViewHolder(UQ views, Pelvedor.Style style) : base(views, style)
        {
            DateView = views.U<TextView>(2131493119);
            UserView = views.U<TextView>(2131493115);
            UserView.SetTextColor(style.TitleColor);
            Title.SetLinkTextColor(style.LinkColor);
            DateView.SetTextColor(style.SubscriptColor);
        }

        public TextView DateView { get; set; }
        public TextView UserView { get; set; }

        public override void ApplyTheme()
            => base.ApplyTheme();
    }
}
