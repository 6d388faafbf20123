/*
 * Edits one grouped cart entry. It shows the entry in a bound layout, with a number picker for the
 * amount and Done and Remove buttons. The entry arrives through this item's arguments from
 * CheckoutFragment. The list it changes is the same raw PPL.N list that CheckoutFragment groups,
 * so raw entries are added or removed to match the chosen amount. After each amount change the
 * entry's count and subtotal are rewritten and the layout is rebound. Remove drops every raw entry
 * with the entry's Id. OnDestroyView unhooks the picker and Remove handlers that SetupLayouts
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
    [KVE(2130903081)]
    [QVE(2131427491)]
    sealed class EditCartItemFragment : PW
    {
        /// <summary>
        /// Markup for an image, the name, a truncated description, amount × price and a subtotal,
        /// with one-pixel rules between the parts.
        /// </summary>
        internal const string Layout = "<container direction=\"vertical\"><container direction=\"horizontal\" padding=\"0\" height=\"content_wrap\"><image data-field=\"ImageId\" width=\"80\" height=\"80\" gravity=\"Top\" scaletype=\"ScaleAspectFit\" padding=\"11,0,0,11\"></image><container direction=\"vertical\" padding=\"11\" gravity=\"top\"><label data-field=\"name\" fontSize=\"17\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"2\" padding=\"0,0,5,0\"/><label value=\"AM:TruncateWithDots([{data:Description}],[70])\" fontSize=\"15\" TextColor=\"BodyColor\" ContentAlignment=\"left\" padding=\"0\" maxlines=\"3\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image><container direction=\"horizontal\" padding=\"5,11,5,105\" height=\"content_wrap\"><container direction=\"horizontal\" padding=\"0\"><label data-field=\"Amount\" fontSize=\"15\" width=\"wrap_content\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"1\"/><label value=\"x\" fontSize=\"15\" width=\"wrap_content\" padding=\"0,5,0,5\" TextColor=\"Supportcolor\" ContentAlignment=\"left\" /><label value=\"AM:FormatCurrency([{data:Price}])\" fontSize=\"15\" width=\"wrap_content\" TextColor=\"Supportcolor\" contentAlignment=\"left\" maxlines=\"1\"/></container><container direction=\"vertical\" width=\"wrap_content\" padding=\"0\"><label value=\"AM:FormatCurrency([{data:SubTotal}])\" width=\"wrap_content\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"right\" maxlines=\"1\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image></container>";

        /// <summary>
        /// Number picker for the amount; its change event drives ChangeAmount.
        /// </summary>
        GSE amountContent;
        DWButton btnRemove;
        DWButton btnDone;
        /// <summary>
        /// Bound layout, rebound with Article after each amount change.
        /// </summary>
        XIL layoutCheckout;
        EU llTable;

        public EditCartItemFragment()
        {
        }

        public EditCartItemFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OOL()
        {
            base.OOL();
            SetupLayouts();
        }

        void AmountChanged()
        {
            // Passes the picker's current value on as the new amount.
            ChangeAmount(amountContent.T);
        }

        void RemoveButtonClicked(object sender, EventArgs e)
        {
            OnRemoveClicked();
        }

        void OnDoneClicked(object sender, EventArgs e)
        {
            // Both a parent and a grandparent are needed; otherwise Done does nothing.
            if (ApplicationItem.Parent != null && ApplicationItem.Parent.Parent != null)
            {
                AV.vx(ApplicationItem.Parent.Parent.Id.ToString());
            }
        }

        public override void OnDestroyView()
        {
            // Unsubscribes the handlers SetupLayouts attached before the base tears the view down.
            if (!AndroidExtensions.abd(btnRemove))
            {
                btnRemove.SU -= RemoveButtonClicked;
            }
            if (!AndroidExtensions.abd(amountContent))
            {
                amountContent.Y -= AmountChanged;
            }
            base.OnDestroyView();
        }

        protected Pelvedor.CMSListContent Article
        {
            get
            {
                // Reads the same argument key that CheckoutFragment.EditCategory writes the tapped
                // entry under.
                return QCL.H<Pelvedor.CMSListContent>(ApplicationItem, GPO.O(166530), null);
            }
        }

        protected List<Pelvedor.CMSListContent> Category
        {
            get
            {
                // Returns the shared raw cart, not a grouped copy, so changes made here reach
                // CheckoutFragment once it regroups.
                var items = PPL.N.N<List<Pelvedor.CMSListContent>>(GPO.O(166185), null);
                if (items == null)
                {
                    // With no stored cart this reports through QXL.HE and returns null, and
                    // ChangeAmount and OnRemoveClicked then stop.
                    QXL.HE(GPO.O(172280), new object[0]);
                    return null;
                }
                return items;
            }
        }

        protected void ChangeAmount(int amount)
        {
            var cart = Category;

            if (cart == null) return;
            // Finds the first raw entry whose Id matches the edited one; its value is the per-unit
            // figure used for the new subtotal.
            var selected = cart.FirstOrDefault(it => it.Id == Article.Id);

            if (selected == null)
            {
                QXL.HE(GPO.O(172339), new object[0]);
                return;
            }
            // The old amount is the count the grouping wrote; the gap between it and the new
            // amount decides how many raw entries to add or remove.
            var currentAmount = GOL.amu(Article[GPO.O(166210)]);

            if (currentAmount < amount)
            {
                // Example: count 2 and new amount 5 append the matched entry three more times.
                for (int i = 0; i < amount - currentAmount; i++)
                {
                    cart.Add(selected);
                }
            }
            else if (currentAmount > amount && amount >= 0)
            {
                // Example: count 5 and new amount 2 remove the first matching entry three times; a
                // negative amount leaves the list unchanged.
                for (int i = currentAmount - amount; i > 0; i--)
                {
                    var deletiveitem = cart.FirstOrDefault(a => a.Id == selected.Id);
                    if (deletiveitem != null)
                    {
                        cart.Remove(deletiveitem);
                    }
                }
            }
            // Updating count and subtotal keeps the next comparison and the bound layout in step
            // with the list. Example: amount 3 at 2.50 gives a subtotal of 7.50.
            Article[GPO.O(166210)] = amount;
            Article[GPO.O(166223)] = amount * GOL.anc(selected.GetValue(GPO.O(166566)));
            layoutCheckout.VE(Article, false);
        }

        protected void OnRemoveClicked()
        {
            var cart = Category;
            if (cart == null) return;

            // Removes every raw entry with this Id, whatever its count; the removed number is not
            // used.
            int stor = cart.RemoveAll(it => it.Id == Article.Id);

            if (ApplicationItem.Parent != null)
            {
                // Remove passes the parent's id to AV.vx, while Done passes the grandparent's.
                AV.vx(ApplicationItem.Parent.Id.ToString());
            }
        }
        
        private void SetupLayouts()
        {
            // Builds scroll view, then llTable holding the bound entry layout, the amount picker,
            // and a vertical block with Done above Remove.
            var sv = FindViewById<ScrollView>(true);
            llTable = new EU(ctx);
            llTable.WSL(Orientation.Vertical);

            // The markup is chosen by RCL.H from this item's value and a GPO string, and is built
            // into llTable with the item's style.
            layoutCheckout = QD.LE(XIL.CE(RCL.H(ApplicationItem[GPO.O(168969)], GPO.O(169006))), ctx, llTable, ApplicationItem.Style, this);
            layoutCheckout.VE(Article, false);
            amountContent = new GSE(ctx, ApplicationItem.Style);
            amountContent.Y += AmountChanged;
            
            // Starts at the entry's current count, with bounds of 1 to 1000 set right after.
            amountContent.T = GOL.amu(Article[GPO.O(166210)]);
            amountContent.MinValue = 1;
            amountContent.MaxValue = 1000;
            btnRemove = new DWButton(ctx, ApplicationItem.Style);
            var btnRemoveLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15 };
            btnRemove.LayoutParameters = btnRemoveLayoutParams;

            btnRemove.Text = DCL.D[GPO.O(172212)];
            btnRemove.SetPadding( 15, 15, 15, 15);
            btnRemove.SU += RemoveButtonClicked;
            btnDone = new DWButton(ctx, ApplicationItem.Style);
            var btnDoneLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15 };
            btnDone.LayoutParameters = btnDoneLayoutParams;

            btnDone.Text = DCL.D[GPO.O(172245)];
            btnDone.SetPadding(15, 15, 15, 15);
            btnDone.SU += OnDoneClicked;
            
            llTable.AddView(amountContent, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15 });
            LinearLayout llButtons = new LinearLayout(ctx);
            llButtons.Orientation = Orientation.Vertical;
            llButtons.LayoutParameters = new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            // In a vertical LinearLayout, weight shares out extra height, not width; each button
            // fills the width, and Done sits above Remove.
            llButtons.AddView(btnDone, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15, Weight = 0.5f });
            llButtons.AddView(btnRemove, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15, Weight = 0.5f });
            llTable.AddView(llButtons, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent) { Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15 });
            sv.AddView(llTable);
        }
    }
}
