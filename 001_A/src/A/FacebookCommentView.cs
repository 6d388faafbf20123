namespace A {
    using Android.Content;
    using Android.Text.Method;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    /// <summary>
    /// Comment row that adds author and date to the base row's title text.
    /// </summary>
    sealed class FacebookCommentView<T> : RW<T>
        where T : Pelvedor.IHL {

        TextView _DateView;
        /// <summary>
        /// Gets or sets the item's date view.
        /// </summary>
        /// <value>The date view.</value>
        public TextView DateView {
            get => _DateView;
            set => _DateView = value;
        }

        TextView _UserView;
	    /// <summary>
	    /// Gets or sets the item's user view.
	    /// </summary>
	    /// <value>The user view.</value>
	    public TextView UserView {
            get => _UserView;
            set => _UserView = value;
        }
	    
		/// <summary>
		/// Colors are set once here rather than in ApplyTheme, so they follow the style passed at
		/// construction.
		/// </summary>
		public FacebookCommentView(OA view, Pelvedor.Style style)
            : base(view, style) {
            DateView = view.D<TextView>(2131427550);
            UserView = view.D<TextView>(2131427546);
            UserView.SetTextColor(style.TitleColor);
            Title.SetLinkTextColor(style.LinkColor);
			DateView.SetTextColor (style.SubscriptColor);
		}

		/// <summary>
		/// Adds nothing; the colors set in the constructor are not reapplied.
		/// </summary>
		public override void ApplyTheme() {
			base.ApplyTheme ();
        }
	}
}
