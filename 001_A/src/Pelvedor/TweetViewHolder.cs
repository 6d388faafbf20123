/*
 * Holds the views of one Tweet list row and works much like the hashtag variant. Tapping the image
 * opens a profile URL built from the screen name. The theme colours differ, and the constructor
 * does not apply the theme itself. Cleanup detaches the click handler and destroys each extra view
 * only if it is still set, so the four views can be cleaned up twice without harm.
 */
using System;
using Android.Graphics;
using Android.Content.Res;
using Android.Content;
using Android.Text.Method;
using Android.Text;
using Android.Content.PM;
using Android.Util;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.OS;
using Android.Provider;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Support.V4.Widget;

namespace Pelvedor
{
    internal class TweetViewHolder : DWTripleListItemWithImage<Tweet>
    {
        public TextView DateTimeLabel { get; set; }
        public TextView RetweetedBy { get; set; }
        public LinearLayout RetweetedSection { get; set; }
        public ImageView RetweetedIcon { get; set; }

        public TweetViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public TweetViewHolder(BaseView instance, Style style) : base(instance, style)
        {
            DateTimeLabel = instance.FindView<TextView>(Resource.Id.datetime);
            RetweetedBy = instance.FindView<TextView>(Resource.Id.retweeted_by_textview);
            RetweetedSection = instance.FindView<LinearLayout>(Resource.Id.retweeted_linearlayout);
            RetweetedIcon = instance.FindView<ImageView>(Resource.Id.retweeted_image);

            // Cleanup removes this subscription again.
            Image.Click += DisplayUser;
        }
        
        private void DisplayUser(object sender, EventArgs e)
        {
            // The URL is built from Text3, which SetData fills with the screen name, so a tap
            // before SetData uses whatever text Text3 holds.
            UIManager.OpenUrl("http://www.twitter.com/" + Text3.Text);
        }
        public override void ApplyTheme()
        {
            base.ApplyTheme();
            Text1.SetTextColor(Style.BodyColor);
            Text1.SetLinkTextColor(Style.LinkColor);
            // The date and Text3 use SubTitleColor and Text2 uses TitleColor, unlike the single
            // subscript colour of the hashtag row.
            DateTimeLabel.SetTextColor(Style.SubTitleColor);
            DateTimeLabel.SetFont(Style);
            Text2.SetTextColor(Style.TitleColor);
            Text3.SetTextColor(Style.SubTitleColor);
            RetweetedBy.SetTextColor(Style.BodyColor);
            RetweetedIcon.Drawable.SetColor(Style.BodyColor);
        }

        /// <summary>
        /// This takes the general ITweet, not the Tweet type this holder is declared for. Only
        /// IsRetweet and RetweeterUserName are read from it.
        /// </summary>
        public void SetData(string username, string screenname, string tekst, string datetime,ITweet tweet)
        {
            Text1.SetNormalText(tekst);
            Text2.SetNormalText(username);
            Text3.SetNormalText(screenname);
            DateTimeLabel.Text = datetime;
            RetweetedSection.Visibility = tweet.IsRetweet ? ViewStates.Visible : ViewStates.Gone;
            RetweetedBy.Text = string.Format(System.L.S["Retweeted by {0}"], tweet.RetweeterUserName);
        }

        public override void Cleanup()
        {
            // The handler is removed through NotDisposed, which is given a callback that takes the
            // image.
            Image.NotDisposed(p =>
            {
                p.Click -= DisplayUser;
            });

            if (DateTimeLabel != null) { DateTimeLabel.Destroy(); DateTimeLabel = null; }
            if (RetweetedBy != null) { RetweetedBy.Destroy(); RetweetedBy = null; }
            if (RetweetedSection != null) { RetweetedSection.Destroy(); RetweetedSection = null; }
            if (RetweetedIcon != null) { RetweetedIcon.Destroy(); RetweetedIcon = null; }

            base.Cleanup();
        }
    }
}
