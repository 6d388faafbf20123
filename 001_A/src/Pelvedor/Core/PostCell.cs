/*
 * Text cell for a post that adds a date view and an author view and colours them, along with the
 * title's links, once in the constructor from the given style. ApplyStyle only defers to the base,
 * so these colours are not applied again there.
 */
using Android.Widget;

namespace Pelvedor.Core
{
	//List cell showing a post with its author and date
	internal sealed class PostCell<T> : TextCell<T>
	{
		public PostCell(CellView view, Style style)
			: base(view, style)
		{
			this.DateView = view.Find<TextView>(2131230958);
			this.UserView = view.Find<TextView>(2131230954);
			this.UserView.SetTextColor(style.TitleColor);
			this.Title.SetLinkTextColor(style.LinkColor);
			this.DateView.SetTextColor(style.SubscriptColor);
		}

		public TextView DateView { get; set; }

		public TextView UserView { get; set; }

		public override void ApplyStyle()
		{
			base.ApplyStyle();
		}
	}
}
