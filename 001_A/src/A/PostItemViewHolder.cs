/*
 * Holds a post row with an image, adding a date view and a user view. Both are found in the
 * constructor, where the user, link and date colours are set once from the style. ApplyTheme only
 * calls the base.
 */
namespace A {
	using Android.Widget;
	using Pelvedor;

	sealed class PostItemViewHolder<T> : Pelvedor.DWSingleListItemWithImage<T> {
		TextView dateView;
		TextView userView;
		public PostItemViewHolder(Pelvedor.BaseView view, Style style) : base(view, style) {
			dateView = view.FindView<TextView>(Resource.Id.DateView_7f0b00ed);
			userView = view.FindView<TextView>(Resource.Id.kpi_text2);
			userView.SetTextColor(style.TitleColor);
			Title.SetLinkTextColor(style.LinkColor);
			dateView.SetTextColor(style.SubscriptColor);
		}
		public TextView DateView { get => dateView; set => dateView = value; }
		public TextView UserView { get => userView; set => userView = value; }
		public override void ApplyTheme() { base.ApplyTheme(); }
	}
}
