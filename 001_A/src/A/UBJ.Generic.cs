/*
 * A list item with an image that adds a date line and a user line under the base title. The
 * constructor finds both TextViews in the given view and colors them from the style, along with
 * the link color of the base Title. The colors are therefore set once, at construction, and
 * ApplyTheme adds nothing beyond the base call.
 */
using Android.Runtime;
using Android.Widget;
using Pelvedor;
namespace A
{
    internal sealed class UBJ<T> : DWSingleListItemWithImage<T>
    {
        private TextView dateView;

        private TextView userView;

        public UBJ(BaseView view, Style style) : base(view, style)
        {
            this.DateView = view.FindView<TextView>(Resource.Id.DateView_7f0b00ed);
            this.UserView = view.FindView<TextView>(Resource.Id.kpi_text2);
            this.UserView.SetTextColor(style.TitleColor);
            // Title comes from the base constructor, which has already run by this point.
            this.Title.SetLinkTextColor(style.LinkColor);
            this.DateView.SetTextColor(style.SubscriptColor);
        }

        public TextView DateView
        {
            get
            {
                return dateView;
            }

            set
            {
                dateView = value;
            }
        }

        public TextView UserView
        {
            get
            {
                return userView;
            }

            set
            {
                userView = value;
            }
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
        }
    }
}
