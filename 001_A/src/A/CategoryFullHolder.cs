/*
 * Looks up a list row's date and user text views on construction, then colors them and the
 * inherited title's links from the supplied style.
 */
using Android.Graphics;
using Android.Widget;
using static Android.Widget.TextView;

namespace A {
	sealed class CategoryFullHolder<X>:Pelvedor.DWSingleListItemWithImage<X> {
		
		public CategoryFullHolder (Pelvedor.BaseView a,Pelvedor.Style D) : base(a,D) {
			DateView = a.FindView<TextView> (Pelvedor.Resource.Id.root_7f0b00ff);
			UserView = a.FindView<TextView> (Pelvedor.Resource.Id.UserView_7f0b00fb);
			UserView.SetTextColor (D.TitleColor);
			Title.SetLinkTextColor (D.LinkColor);
			DateView.SetTextColor (D.SubscriptColor);
		}
		public TextView DateView { get; set; }
		public TextView UserView { get; set; }
		/// <summary>
		/// Only calls the base theming; this override does not set the constructor's colors again.
		/// </summary>
		public override void ApplyTheme() {
			base.ApplyTheme ();
			}
		}
	}
