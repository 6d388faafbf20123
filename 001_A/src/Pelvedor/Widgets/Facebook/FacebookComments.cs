/*
 * List widget that shows the comments on a Facebook post, with the post itself as a header row.
 * The constructor tells the base list how to get each comment's title and image. Once the activity
 * is wired, the add-item row is hidden, the header is built, and data source assignment starts
 * without being awaited. The header post comes from the parent item's data source: its wall
 * messages are searched for the one whose id equals this item's "post" value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Widgets.Facebook {
    [Widget ("FacebookComments")]
    class FacebookComments :  BaseList<FacebookModel.Comment, LinearLayout, CommentViewHolder<FacebookModel.Comment>>
    {
        public FacebookComments ()
            : base (Resource.Layout.facebookcomments, Resource.Id.comment_item, 2131361849, Resource.Layout.about_comment_item, Resource.Id.btn_add_list_item)
        {
            this.GetTitle = (item) => {
                return item.message;
            };
            this.GetImage = (item) => {
                return item.from.PictureUrl;
            };
        }

        

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            // Hides the whole row that holds the add-item field, not just the field.
            var et = this.FindView <global::Android.Widget.EditText> (Resource.Id.AddItemField);
            if (et != null) {
                (et.Parent as ViewGroup).Visibility = global::Android.Views.ViewStates.Gone;
            }

            SetupHeader();

            // The task is not awaited, so ActivityDidWire returns while the assignment is still
            // running.
            this.AutoAssignDataSourceAsync<object>(null, true).ConfigureAwait(false);

        }

        FacebookModel.WallMessage FetchMessage()
        {
            // Returns null when the parent has no data source, when its data does not parse as a
            // list of wall messages, or when no message id matches.
            IDataSource ds = DataConnectors.GetDataSource<IDataSource>(ApplicationItem.Parent.Widget, ApplicationItem.Parent);
            IList<FacebookModel.WallMessage> wallmessages;
            if (ds != null && ds.TryParseDataAsList<FacebookModel.WallMessage>(out wallmessages)) {
                return wallmessages.FirstOrDefault(m => string.Equals(m.id, ApplicationItem["post"]));
                    
            }
            return null;
        }

        void SetupHeader ()
        {
     
            var post_message = FetchMessage();
            // Without the post, no header is added and the list shows only comments.
            if (post_message == null) return;

            var view = global::Android.Views.LayoutInflater.From(this.Context).Inflate(Resource.Layout.facebookmessage, null);
            var wrapper = new FacebookViewHolder(BaseView.GetInstance(view));
            this.ListView.AddHeaderView(view);
            wrapper.DataObject = post_message;
            wrapper.ApplyTheme();
            wrapper.SetTitle(post_message.message);
            wrapper.DateTime.Text = post_message.Date.ParseShortDate();
            wrapper.ImageCaptionView.Text = post_message.PictureName ?? string.Empty;

            // Chooses one of three image layouts: no image when the post has no picture, otherwise
            // big or normal. The picture is loaded only in the last two cases.
            if (post_message.HasPicture == false) {
                wrapper.ViewImageType = FacebookViewHolder.ViewType.NoImage;
            } else if (post_message.BigPicture) {
                wrapper.ViewImageType = FacebookViewHolder.ViewType.BigImage;
                wrapper.SetImage(post_message.picture);
            } else {
                wrapper.ViewImageType = FacebookViewHolder.ViewType.Image;
                wrapper.SetImage(post_message.picture);
            }

            wrapper.likeCount.Text = post_message.LikeCount.ToString();
            wrapper.commentCount.Text = post_message.CommentCount.ToString();
            // Links tapped in the header are opened through TryOpenUrl.
            wrapper.OnLinkClick = url => {
                TryOpenUrl(url);
            };



        }

        /// <summary>
        /// After the base draws the title and image, this adds the comment's short date and its
        /// author's name.
        /// </summary>
        protected override void DrawCell(int position, CommentViewHolder<FacebookModel.Comment> view, FacebookModel.Comment item)
        {
            base.DrawCell(position, view, item);
            view.DateView.Text = item.Date.ParseShortDate();
            view.UserView.Text = item.from.name;
           
        }
    }
}
