/*
 * Row holder for Facebook comments. On top of the base image-and-title row, it finds a date label
 * and a user label in the row view. It colours those labels and the title's links from the given
 * style once, at construction.
 */
using System.Json;
using Android.Widget;
using Android.Text;
using Android.Views;

namespace Pelvedor.Widgets.Facebook
{
    internal class CommentViewHolder<T> : DWSingleListItemWithImage <T>
    {
        public CommentViewHolder (BaseView View, Style style)
            :base(View,style)
        {
            DateView = View.FindView<TextView> (Resource.Id.DateView_7f08000b);
            UserView = View.FindView<TextView> (Resource.Id.textViewAdditionalInformation_7f080026);

            UserView.SetTextColor (style.TitleColor);
            Title.SetLinkTextColor (style.LinkColor);
            DateView.SetTextColor (style.SubscriptColor);
        }

        public TextView DateView {
            get; set;
        }

        public TextView UserView {
            get; set;
        }

        public override void ApplyTheme ()
        {
            base.ApplyTheme ();
        }

    }
}
