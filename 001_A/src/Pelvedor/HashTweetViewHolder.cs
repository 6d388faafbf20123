/*
 * Holds the views of one ITweet list row. The constructor finds the date label, the retweet text,
 * the retweet section and the retweet icon inside the inflated view, then applies the theme right
 * away. ApplyTheme colours links, the date, the two subtitle texts and the retweet parts from
 * Style. SetData fills the texts and shows the retweet section only for retweets. Cleanup destroys
 * the four extra views and nulls them before the base cleanup runs.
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
    internal class HashTweetViewHolder : DWTripleListItemWithImage<ITweet>
    {
        public TextView DateTimeLabel { get; set; }
        public TextView RetweetedBy { get; set; }
        public LinearLayout RetweetedSection { get; set; }
        public ImageView RetweetedIcon { get; set; }
        
        public HashTweetViewHolder(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public HashTweetViewHolder(BaseView instance, Style style) : base(instance, style)
        {
            DateTimeLabel = instance.FindView<TextView>(Resource.Id.datetime);
            RetweetedBy = instance.FindView<TextView>(Resource.Id.retweeted_by_textview);
            RetweetedSection = instance.FindView<LinearLayout>(Resource.Id.retweeted_linearlayout);
            RetweetedIcon = instance.FindView<ImageView>(Resource.Id.retweeted_image);

            // This must come after the four FindView calls, because ApplyTheme uses every one of
            // those views.
            ApplyTheme();
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            Text1.SetLinkTextColor(Style.LinkColor);
            // The date, Text2 and Text3 all take SubscriptColor, so they share one secondary look.
            DateTimeLabel.SetTextColor(Style.SubscriptColor);
            DateTimeLabel.SetFont(Style);
            Text2.SetTextColor(Style.SubscriptColor);
            Text3.SetTextColor(Style.SubscriptColor);
            RetweetedBy.SetTextColor(Style.BodyColor);
            // The icon is tinted through its drawable, so the icon and the retweet text share
            // BodyColor.
            RetweetedIcon.Drawable.SetColor(Style.BodyColor);
        }

        public void SetData(string username, string screenname, string tekst, string datetime, ITweet tweet)
        {
            // Text1 holds the tweet body, Text2 the user name and Text3 the screen name.
            Text1.SetNormalText(tekst);
            Text2.SetNormalText(username);
            Text3.SetNormalText(screenname);
            DateTimeLabel.Text = datetime;
            RetweetedSection.Visibility = tweet.IsRetweet ? ViewStates.Visible : ViewStates.Gone;
            // The label is set even for ordinary tweets. The line above hides its section in that
            // case.
            RetweetedBy.Text = string.Format(System.L.S["Retweeted by {0}"], tweet.RetweeterUserName);
        }

        public override void Cleanup()
        {
            DateTimeLabel.Destroy();
            RetweetedBy.Destroy();
            RetweetedSection.Destroy();
            RetweetedIcon.Destroy();

            DateTimeLabel = null;
            RetweetedIcon = null;
            RetweetedBy = null;
            RetweetedSection = null;
            base.Cleanup();
        }
    }
}
