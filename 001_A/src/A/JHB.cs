/*
 * Extends a single list item with a date line and a user line, colouring them once in the
 * constructor from the given style: the user text takes TitleColor, the date takes SubscriptColor
 * and links in the inherited title take LinkColor.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;

using Pelvedor;

namespace A {
    internal sealed class JHB<T0> : DWSingleListItemWithImage<T0> {
        
        #region Private Members

        TextView textView__Date;
        TextView textView__User;

        #endregion

        #region Constructors

        public JHB(BaseView view__, Style style__)
            : base(view__, style__) {

            this.DateView = view__.FindView<TextView>(Resource.Id.DateView_7f0500ab);
            this.UserView = view__.FindView<TextView>(Resource.Id.UserView);
            this.UserView.SetTextColor(style__.TitleColor);

            this.Title.SetLinkTextColor(style__.LinkColor);

            this.DateView.SetTextColor(style__.SubscriptColor);
        }

        #endregion

        #region Public Properties

        public TextView DateView {
            get {
                return this.textView__Date;
            }
            set {
                this.textView__Date = value;
            }
        }

        public TextView UserView {
            get {
                return this.textView__User;
            }
            set {
                this.textView__User = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This override adds nothing to the base; the date, user and link colours come only from
        /// the constructor's style.
        /// </summary>
        public override void ApplyTheme() {
            base.ApplyTheme();
        }

        #endregion
    }
}
