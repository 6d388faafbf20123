/*
 * Edits one shopping-cart entry: it shows the item, lets the user change its quantity, remove it,
 * or continue shopping. The cart is a shared list read through CartItems, in which a product
 * appears once per unit, so quantity is the number of repeated entries. Changing the picker adds
 * or removes entries, writes the new quantity and subtotal onto Item, and rebinds the item view.
 * BuildLayout must run before any handler fires, because the handlers use the picker and itemView
 * it creates. OnDestroyView detaches the remove-button and picker handlers.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;

namespace A
{
    [MSW(2131493045)]
    [DSW(2130903081)]
    internal sealed class ShoppingCartItemFragment : BB
    {

        private TBW quantityPicker;
        private Pelvedor.DWButton removeButton, continueShoppingButton;

        public ShoppingCartItemFragment()
        {
        }

        public ShoppingCartItemFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        protected override void ActivityDidWire()
        {
            // The base wiring must finish first because BuildLayout reads ApplicationItem, Context
            // and the root view.
            base.ActivityDidWire();

            BuildLayout();
        }

        void OnQuantityChanged()
        {
            UpdateQuantity(quantityPicker.X);
        }

        void OnRemoveClick(object sender, System.EventArgs e)
        {
            RemoveFromCart();
        }

        void OnContinueShoppingClick(object sender, System.EventArgs e)
        {
            // Navigates two levels up, to the grandparent's Id. Nothing happens when either
            // ancestor is missing.
            if (ApplicationItem.Parent != null)
            {
                if (ApplicationItem.Parent.Parent != null)
                {
                    HM.ahc(ApplicationItem.Parent.Parent.Id.ToString());
                }
            }
        }

        public override void OnDestroyView()
        {
            // Handlers are detached only when aje reports the control as usable.
            if (!Pelvedor.AndroidExtensions.aje(removeButton))
            {
                removeButton.KGE -= OnRemoveClick;
            }

            if (!Pelvedor.AndroidExtensions.aje(quantityPicker))
            {
                quantityPicker.T -= OnQuantityChanged;
            }

            base.OnDestroyView();
        }

        protected Pelvedor.CMSListContent Item
        {
            // Evaluated on every access through BTE.I, with null as the default value.
            get
            {
                return BTE.I<Pelvedor.CMSListContent>(ApplicationItem, HRV.W(237819), null);
            }
        }

        protected System.Collections.Generic.List<Pelvedor.CMSListContent> CartItems
        {
            get
            {
                var items = PME.Z.Z<System.Collections.Generic.List<Pelvedor.CMSListContent>>(HRV.W(108694), null);

                // A missing list is reported through MV.G, and null is returned so callers can
                // stop quietly.
                if (items == null)
                {
                    MV.G(HRV.W(240170));
                    return null;
                }
                else
                {
                    return items;
                }
            }
        }

        protected void UpdateQuantity(int quantity)
        {
            var cartItems = CartItems;

            if (cartItems == null)
            {
                return;
            }

            // Finds the first cart entry for this product; that entry is the one duplicated when
            // the quantity grows.
            var product = cartItems.FirstOrDefault(cartItem => cartItem.Id == Item.Id);

            if (product == null)
            {
                MV.G(HRV.W(240229));
                return;
            }

            // The stored quantity is compared against the picker value to work out how many
            // entries to add or remove.
            var currentQuantity = HW.aen(Item[HRV.W(237519)]);

            if (currentQuantity < quantity)
            {
                // Adds one reference per extra unit. For example, going from 2 to 5 appends 3
                // copies of product.
                for (int index = 0; index < quantity - currentQuantity; index++)
                {
                    cartItems.Add(product);
                }
            }

            else if (currentQuantity > quantity)
            {
                // For a negative quantity no entries are removed, but the fields below are still
                // written.
                if (quantity >= 0)
                {
                    // Removes one matching entry per pass. For example, going from 5 to 2 removes
                    // 3 entries, and a pass that finds no match removes nothing.
                    for (int remaining = currentQuantity - quantity; remaining > 0; remaining--)
                    {
                        var match = cartItems.FirstOrDefault(cartItem => cartItem.Id == product.Id);

                        if (match != null)
                        {
                            cartItems.Remove(match);
                        }
                    }
                }
            }

            Item[HRV.W(237519)] = quantity;
            // The subtotal is the quantity times the product's price. For example, 3 units at 4.50
            // give 13.50.
            Item[HRV.W(237532)] = quantity * HW.aev(product.GetValue(HRV.W(237855)));

            // Rebinding makes the view show the updated quantity and subtotal.
            itemView.Y(Item, false);
        }

        protected void RemoveFromCart()
        {
            var cartItems = CartItems;

            if (cartItems == null)
            {
                return;
            }

            // Removes every unit of this product at once, whatever its quantity.
            cartItems.RemoveAll( cartItem => cartItem.Id == Item.Id );

            if (ApplicationItem.Parent != null)
            {
                // After removal, navigation returns to the parent item, since this entry no longer
                // exists in the cart.
                HM.ahc(ApplicationItem.Parent.Id.ToString());
            }
        }

        private void BuildLayout()
        {
            var content = GetRootViewAs<ScrollView>(true);

            container = new OH(Context);

            container.TDW(Orientation.Vertical);

            // The view template is read from ApplicationItem, with a fallback used when that value
            // is absent.
            itemView = FD.Z(AZE.IE(GTE.I(ApplicationItem[HRV.W(240334)], HRV.W(240371))), Context, container, ApplicationItem.Style, this);

            itemView.Y(Item, false);

            quantityPicker = new TBW(Context, ApplicationItem.Style);

            // The handler is attached before the initial value and range are set.
            quantityPicker.T += OnQuantityChanged;

            quantityPicker.X = HW.aen(Item[HRV.W(237519)]);

            // The picker range is 1 to 1000, so removing the product entirely goes through the
            // remove button rather than a zero quantity.
            quantityPicker.MinValue = 1;

            quantityPicker.MaxValue = 1000;

            // A value of -2 in the Android layout parameters means wrap_content.
            removeButton = new Pelvedor.DWButton(Context, ApplicationItem.Style)
            {
                LayoutParameters = new LinearLayout.LayoutParams(-2, -2)
                {
                    Gravity = GravityFlags.CenterVertical,
                    BottomMargin = 15,
                    TopMargin = 15, LeftMargin = 15, RightMargin = 15
                },
                Text = KV.J[ HRV.W(243577) ]
            };

            removeButton.SetPadding(15, 15, 15, 15);

            removeButton.KGE += OnRemoveClick;

            continueShoppingButton = new Pelvedor.DWButton(Context, ApplicationItem.Style)
            {
                LayoutParameters = new LinearLayout.LayoutParams(-2, -2)
                {
                    Gravity = GravityFlags.CenterVertical,
                    BottomMargin = 15,
                    TopMargin = 15,
                    LeftMargin = 15,
                    RightMargin = 15
                },
                Text = KV.J[HRV.W(243610)]
            };

            continueShoppingButton.SetPadding(15, 15, 15, 15);

            continueShoppingButton.KGE += OnContinueShoppingClick;

            // A value of -1 means match_parent, so the picker spans the full width.
            container.AddView(quantityPicker, new LinearLayout.LayoutParams(-1, -2)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15, TopMargin = 15,
                LeftMargin = 15,
                RightMargin = 15
            });

            // Despite its name, this row is vertical, so continue shopping is stacked above
            // remove, each at full width.
            var buttonRow = new LinearLayout(Context);
            buttonRow.Orientation = Orientation.Vertical;

            buttonRow.LayoutParameters = new ViewGroup.LayoutParams(-1, -2);

            buttonRow.AddView(continueShoppingButton, new LinearLayout.LayoutParams(-1, -2)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15, Weight = 0.5f
            });

            buttonRow.AddView(removeButton, new LinearLayout.LayoutParams(-1, -2)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15, Weight = 0.5f
            });

            container.AddView(buttonRow, new LinearLayout.LayoutParams(-1, -2)
            {
                Gravity = GravityFlags.CenterVertical,
                BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15
            });

            content.AddView(container);
        }

        /// <summary>
        /// Created in BuildLayout and rebound by UpdateQuantity.
        /// </summary>
        private AZE itemView;

        /// <summary>
        /// Vertical root of the content inside the ScrollView.
        /// </summary>
        private OH container;

        /// <summary>
        /// Markup for one cart row: an image, the name, and a description truncated to 70
        /// characters, then a divider. Below that come the amount times the formatted price, the
        /// formatted subtotal on the right, and a closing divider. Its field names match the
        /// data-field and data references in the markup.
        /// </summary>
        internal const string CartItemTemplate = "<container direction=\"vertical\"><container direction=\"horizontal\" padding=\"0\" height=\"content_wrap\">" +
                                 "<image data-field=\"ImageId\" width=\"80\" height=\"80\" gravity=\"Top\" scaletype=\"ScaleAspectFit\" padding=\"11,0,0,11\"></image>" +
                                  "<container direction=\"vertical\" padding=\"11\" gravity=\"top\">" +
                                   "<label data-field=\"name\" fontSize=\"17\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"2\" padding=\"0,0,5,0\"/>" +
                                   "<label value=\"AM:TruncateWithDots([{data:Description}],[70])\" fontSize=\"15\" TextColor=\"BodyColor\" ContentAlignment=\"left\" padding=\"0\" maxlines=\"3\"/>" +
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
    }
}
