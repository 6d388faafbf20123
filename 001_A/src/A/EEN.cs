/*
 * Extends an image list item by finding two extra text views in the cell and colouring them from
 * the style given at construction, along with the links of the inherited title; ApplyTheme adds
 * nothing beyond the base behaviour.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    internal sealed class EEN<T> : DWSingleListItemWithImage<T> where T : Pelvedor.BaseView
    {
        private TextView dateView;
        private TextView userView;

        public TextView DateView
        {
            get
            {
                return this.dateView;
            }
            set
            {
                this.dateView = value;
            }
        }

        public TextView UserView
        {
            get
            {
                return this.userView;
            }
            set
            {
                this.userView = value;
            }
        }

        /// <summary>
        /// Title is set by the base constructor, which runs before this body, so it can be styled
        /// here together with the two views found in the cell.
        /// </summary>
        public EEN(Pelvedor.BaseView cell, Pelvedor.Style style) : base(cell, style)
        {
            this.DateView = cell.FindView<TextView>(Resource.Id.DateView);
            this.UserView = cell.FindView<TextView>(Resource.Id.TextViewLongDescription);
            this.UserView.SetTextColor(style.TitleColor);
            this.Title.SetLinkTextColor(style.LinkColor);
            this.DateView.SetTextColor(style.SubscriptColor);
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
        }
    }
}
