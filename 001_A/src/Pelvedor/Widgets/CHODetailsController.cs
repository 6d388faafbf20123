/*
 * Shows one grouped cart row from the checkout list, passed as the "Product" argument, and lets
 * the user change its quantity or remove it. BuildForm, run from ActivityDidWire, puts the bound
 * detail template, a quantity spinner and two buttons into the root scroll view. Quantity changes
 * edit the session "ShoppingCart" list, which holds one entry per unit, by adding or removing
 * entries with the product's Id. They then update the row's Amount and SubTotal and rebind.
 * Removing deletes all entries for the product, and OnDestroyView detaches the spinner and
 * remove-button handlers attached in BuildForm.
 */
using MitaDex;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.UI;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Widgets
{
    [AMLayout(Resource.Layout.choDetailsTemplate)]
    [AMRootID(Resource.Id.chodetailsRootScroll)]
    internal class CHODetailsController : WidgetBase
    {
        #region Fields

        /// <summary>
        /// Quantity spinner; each change of its value drives UpdateAmount.
        /// </summary>
        DWSpinner stepper;

        DWButton btnRemoveFromCart;

        DWButton btnContinueShopping;

        /// <summary>
        /// Default detail markup, used when the CartDetailTemplate setting is empty. It binds
        /// ImageId, name, Description (passed through TruncateWithDots with 70), Amount, Price and
        /// SubTotal from the product.
        /// </summary>
        internal const string DetailTemplate =
            "<container direction=\"vertical\">" +
            "<container direction=\"horizontal\" padding=\"0\" height=\"content_wrap\">" +
            "<image data-field=\"ImageId\" width=\"80\" height=\"80\" gravity=\"Top\" scaletype=\"ScaleAspectFit\" padding=\"11,0,0,11\"></image>" + //imageview icon
            "<container direction=\"vertical\" padding=\"11\" gravity=\"top\">" + //Container for text stuff
            "<label data-field=\"name\" fontSize=\"17\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"2\" padding=\"0,0,5,0\"/>" +
            "<label value=\"AM:TruncateWithDots([{data:Description}],[70])\" fontSize=\"15\" TextColor=\"BodyColor\" ContentAlignment=\"left\" padding=\"0\" maxlines=\"3\"/>" + // Description
            "</container>" +
            "</container>" +
            "<image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image>" +
            "<container direction=\"horizontal\" padding=\"5,11,5,105\" height=\"content_wrap\">" +
            "<container direction=\"horizontal\" padding=\"0\">" +
            "<label data-field=\"Amount\" fontSize=\"15\" width=\"wrap_content\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"1\"/>" +
            "<label value=\"x\" fontSize=\"15\" width=\"wrap_content\" padding=\"0,5,0,5\" TextColor=\"Supportcolor\" ContentAlignment=\"left\" />" +
            "<label value=\"AM:FormatCurrency([{data:Price}])\" fontSize=\"15\" width=\"wrap_content\" TextColor=\"Supportcolor\" contentAlignment=\"left\" maxlines=\"1\"/>" +
            "</container>" +
            "<container direction=\"vertical\" width=\"wrap_content\" padding=\"0\">" +
            "<label value=\"AM:FormatCurrency([{data:SubTotal}])\" width=\"wrap_content\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"right\" maxlines=\"1\"/>" +
            "</container>" +
            "</container>" +
            "<image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image>" +
            "</container>";

        /// <summary>
        /// Detail layout bound to Product; UpdateAmount rebinds it after each quantity change.
        /// </summary>
        LayoutTemplate detailLayout;

        DWLinearLayout linContent;
        #endregion
        #region Constructors

        public CHODetailsController() 
        {
        }

        public CHODetailsController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership)
            : base(ptr, ownership)
        {
        }

        #endregion

        #region Events

        protected override void ActivityDidWire()
        {
            base.ActivityDidWire();
            BuildForm();
        }

        void HandleStepperValueChanged()
        {
            // The spinner's current value is the new total quantity, not a change relative to the
            // old one.
            UpdateAmount(stepper.Value);
        }

        #endregion

        void HandleRemoveFromCartClicked(object sender, EventArgs e)
        {
            RemoveFromCart();
        }

        void ContinueShopping(object sender, EventArgs e)
        {
            // When the screen is opened from CHOController, the parent is the checkout item, so
            // the grandparent is the screen above checkout. Without both ancestors, the tap does
            // nothing.
            if (ApplicationItem.Parent != null && ApplicationItem.Parent.Parent != null)
            {
               UIManager.NavigateTo(this.ApplicationItem.Parent.Parent.Id.ToString());
            }
        }

        public override void OnDestroyView()
        {
            // Handlers are detached only while their views still exist; these removals pair with
            // the subscriptions made in BuildForm.
            if (!btnRemoveFromCart.IsDestroyed())
            {
                btnRemoveFromCart.OnClick -= HandleRemoveFromCartClicked;
            }
            if (!stepper.IsDestroyed())
            {
                stepper.OnValueChanged -= HandleStepperValueChanged;
            }
            base.OnDestroyView();
        }

        #region Methods

        protected CMSListContent Product
        {
            get
            {
                // The grouped row set by CHOController.ShowDetails; its Amount and SubTotal are
                // read and written here.
                return ApplicationItem.GetArgument<CMSListContent>("Product");
            }
        }

        protected List<CMSListContent> Cart
        {
            get
            {
                // Returns the session list itself, so the changes made below act directly on the
                // stored cart. A missing list is logged and returned as null, and callers then do
                // nothing.
                var cart = Session.Current.Get<List<CMSListContent>>("ShoppingCart", null);
                if (cart == null)
                {
                    Log.Debug("The cart is missing, strange!");
                    return null;
                }

                return cart;
            }
        }

        protected void UpdateAmount(int newAmount)
        {
            var cart = Cart;
            if (cart == null)
            {
                return;
            }
            // Any existing entry with the product's Id serves as the unit to add. Without one
            // there is nothing to copy, so the change is logged and dropped.
            var templateProduct = cart.FirstOrDefault(product => product.Id == Product.Id);
            if (templateProduct == null)
            {
                Log.Debug("Failed to update the number of products in the cart.");
                return;
            }
            // The current quantity comes from the row's Amount rather than from a count of the
            // cart, so the two must agree for the difference to be right.
            int oldAmount = Product["Amount"].DBInt();
            if (oldAmount < newAmount)
            {
                // Raising the quantity from 2 to 4 adds the template entry twice, giving four
                // entries for this Id.
                for (var i = 0; i < newAmount - oldAmount; i++)
                {
                    cart.Add(templateProduct);
                }
            }
            else if (oldAmount > newAmount && newAmount >= 0)
            {
                // Lowering the quantity from 4 to 1 removes the first matching entry three times;
                // a negative amount skips both branches.
                for (var i = oldAmount - newAmount; i > 0; i--)
                {
                    var productToBeRemoved = cart.FirstOrDefault(product => product.Id == templateProduct.Id);
                    if (productToBeRemoved != null)
                    {
                        cart.Remove(productToBeRemoved);
                    }
                }
            }
            // With a Price of 2.5 and a new amount of 4, SubTotal becomes 10; rebinding shows both
            // new values.
            Product["Amount"] = newAmount;
            Product["SubTotal"] = newAmount * templateProduct.GetValue("Price").DBDouble();
            detailLayout.DataBind(Product);
        }

        protected void RemoveFromCart()
        {
            var cart = Cart;
            if (cart == null)
            {
                return;
            }
            // Removes every entry with this Id, whatever the quantity, then returns to the parent
            // screen when there is one.
            cart.RemoveAll(product => product.Id == Product.Id);

            if (ApplicationItem.Parent != null)
            {
                UIManager.NavigateTo(ApplicationItem.Parent.Id.ToString());
            }
        }

        private void BuildForm()
        {
            // Builds the view tree: the scroll root holds linContent, which stacks the detail
            // layout, the spinner and a vertical group of the two buttons.
            var scrollView = GetRootViewAs<ScrollView>(true);
            linContent = new DWLinearLayout(Context);
            linContent.SetOrientation(Orientation.Vertical);
            // A non-empty CartDetailTemplate setting replaces the default markup.
            detailLayout = LayoutManager.BuildView(
                                LayoutTemplate.LoadDefinition(ApplicationItem["CartDetailTemplate"].OrWhenNullOrEmpty(DetailTemplate)),
                                this.Context,
                                linContent,
                                ApplicationItem.Style,
                                this);

            detailLayout.DataBind(Product);
          
            stepper = new DWSpinner(this.Context, this.ApplicationItem.Style);
            // The layout is built before the handler is attached, because UpdateAmount rebinds it
            // on every value change. If assigning Value raises the event, UpdateAmount sees equal
            // old and new amounts and adds or removes nothing.
            stepper.OnValueChanged += HandleStepperValueChanged;
            stepper.Value = Product["Amount"].DBInt();
            // The range of 1 to 1000 means the spinner cannot take the product to zero; the remove
            // button does that.
            stepper.MinValue = 1;
            stepper.MaxValue = 1000;
            
            btnRemoveFromCart = new DWButton(Context, this.ApplicationItem.Style);
            btnRemoveFromCart.LayoutParameters = new LinearLayout.LayoutParams(
                 LinearLayout.LayoutParams.WrapContent,
                LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15,
                TopMargin = 15,
                LeftMargin = 15,
                RightMargin = 15
            };
            btnRemoveFromCart.Text = L.S["Remove from cart"];
            btnRemoveFromCart.SetPadding(15, 15, 15, 15);
            
            btnRemoveFromCart.OnClick += HandleRemoveFromCartClicked;

            btnContinueShopping = new DWButton(Context, this.ApplicationItem.Style);
            btnContinueShopping.LayoutParameters = new LinearLayout.LayoutParams(
                 LinearLayout.LayoutParams.WrapContent,
                LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15,
                TopMargin = 15,
                LeftMargin = 15,
                RightMargin = 15
            };
            btnContinueShopping.Text = L.S["Continue shopping"];
            btnContinueShopping.SetPadding(15, 15, 15, 15);

            btnContinueShopping.OnClick += ContinueShopping;

            linContent.AddView(stepper, new LinearLayout.LayoutParams(
                                                            LinearLayout.LayoutParams.MatchParent,
                                                            LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15,
                TopMargin = 15,
                LeftMargin = 15,
                RightMargin = 15
            });

            // The buttons are stacked vertically, Continue above Remove, and each fills the width.
            LinearLayout linButtons = new LinearLayout(Context);
            linButtons.Orientation = Orientation.Vertical;
            
            linButtons.LayoutParameters = new global::Android.Views.ViewGroup.LayoutParams(
                global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                global::Android.Views.ViewGroup.LayoutParams.WrapContent);

            linButtons.AddView(btnContinueShopping, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15,
                TopMargin = 15,
                LeftMargin = 15,
                RightMargin = 15,
                Weight = .5F
            });

            linButtons.AddView(btnRemoveFromCart, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15,
                TopMargin = 15,
                LeftMargin = 15,
                RightMargin = 15,
                Weight = .5F
            });

            linContent.AddView(linButtons, new LinearLayout.LayoutParams(
                                                            LinearLayout.LayoutParams.MatchParent,
                                                            LinearLayout.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15,
                TopMargin = 15,
                LeftMargin = 15,
                RightMargin = 15
            });

            scrollView.AddView(linContent);
        }
        #endregion
    }

}
