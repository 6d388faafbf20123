namespace A {
	using Android.Widget;
	using Pelvedor;

	/// <summary>
	/// Row holder for a post, with date and user text colored from the style when it is built.
	/// </summary>
	sealed class PostItemViewHolder<T> : Pelvedor.DWSingleListItemWithImage<T> {
		TextView dateView;
		TextView userView;
		public PostItemViewHolder(VO view, Style style) : base(view, style) {
			dateView = view.FindView<TextView>(2131427565);
			userView = view.FindView<TextView>(2131427561);
			userView.SetTextColor(style.TitleColor);
			Title.SetLinkTextColor(style.LinkColor);
			dateView.SetTextColor(style.SubscriptColor);
		}
		public TextView DateView { get => dateView; set => dateView = value; }
		public TextView UserView { get => userView; set => userView = value; }
		public override void ApplyTheme() { base.ApplyTheme(); }
	}
}
