/*
 * Extends the base list row with a date view and a user view, colouring them and the title's links
 * from the item style when the holder is built.
 */
using Android.Content;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Pelvedor.DataModel;

namespace Pelvedor
{
    internal sealed class DWNewListItemViewHolder<T> : OH<T>
    {
        private TextView m_DateView;
        private TextView m_UserView;

        public DWNewListItemViewHolder(XC view, Style itemStyle) : base(view, itemStyle) {
            DateView = view.G<TextView>(2131427565);
            UserView = view.G<TextView>(2131427561);
            UserView.SetTextColor(itemStyle.TitleColor);
            Title.SetLinkTextColor(itemStyle.LinkColor);
            DateView.SetTextColor(itemStyle.SubscriptColor);
        }

        public TextView DateView { get => m_DateView; set => m_DateView = value; }
        public TextView UserView { get => m_UserView; set => m_UserView = value; }

        public override void ApplyTheme()
        {
            // Nothing is added here, so the date, user and link colours are set only once in the
            // constructor and are not reapplied with the theme.
            base.ApplyTheme();
        }
    }
}
