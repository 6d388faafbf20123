/*
 * Shows one cart entry with a quantity spinner and Close and Remove buttons, and keeps a shared
 * cart list in step with the chosen quantity. The cart holds one list entry per unit, so a
 * quantity of 3 is three entries with the same Id. BuildView runs once the activity is wired; it
 * binds the entry's template view and hooks up the spinner and button handlers. Spinner changes go
 * through UpdateAmount, which adds or removes entries, writes the new amount and subtotal onto
 * CurrentItem and rebinds the view. Remove drops every entry for this Id and navigates to the
 * parent item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.App;
using Android.Views;
using Pelvedor;

namespace A
{

	[Pelvedor.UI.AMRootID(Resource.Id.InternalChargingCreditsClaimFragment)]
	[Pelvedor.UI.AMLayout(2130903081)]
	internal sealed class MyPurchasesFragment : Pelvedor.WidgetBase
		{
		private Pelvedor.Widgets.DWSpinner amountInput;
		private DWButton removeButton;
		private DWButton closeButton;
		/// <summary>
		/// Bound to CurrentItem in BuildView and bound again by UpdateAmount so the amount and
		/// subtotal labels show the new values.
		/// </summary>
		private Pelvedor.LayoutTemplate contentView;
		private Pelvedor.DWLinearLayout container;

		/// <summary>
		/// Item markup: image, name and a description cut to 70 characters, then "Amount x Price"
		/// on the left and SubTotal on the right, with one-pixel rules above and below that row.
		/// </summary>
		internal const string ItemTemplate = "<container direction=\"vertical\"><container direction=\"horizontal\" padding=\"0\" height=\"content_wrap\"><image data-field=\"ImageId\" width=\"80\" height=\"80\" gravity=\"Top\" scaletype=\"ScaleAspectFit\" padding=\"11,0,0,11\"></image><container direction=\"vertical\" padding=\"11\" gravity=\"top\"><label data-field=\"name\" fontSize=\"17\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"2\" padding=\"0,0,5,0\"/><label value=\"AM:TruncateWithDots([{data:Description}],[70])\" fontSize=\"15\" TextColor=\"BodyColor\" ContentAlignment=\"left\" padding=\"0\" maxlines=\"3\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image><container direction=\"horizontal\" padding=\"5,11,5,105\" height=\"content_wrap\"><container direction=\"horizontal\" padding=\"0\"><label data-field=\"Amount\" fontSize=\"15\" width=\"wrap_content\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"1\"/><label value=\"x\" fontSize=\"15\" width=\"wrap_content\" padding=\"0,5,0,5\" TextColor=\"Supportcolor\" ContentAlignment=\"left\" /><label value=\"AM:FormatCurrency([{data:Price}])\" fontSize=\"15\" width=\"wrap_content\" TextColor=\"Supportcolor\" contentAlignment=\"left\" maxlines=\"1\"/></container><container direction=\"vertical\" width=\"wrap_content\" padding=\"0\"><label value=\"AM:FormatCurrency([{data:SubTotal}])\" width=\"wrap_content\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"right\" maxlines=\"1\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image></container>";

		public MyPurchasesFragment()
			{
			}

		public MyPurchasesFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
			{
			}

		/// <summary>
		/// BuildView reads ApplicationItem, so it runs only after the base wiring step has
		/// finished.
		/// </summary>
		protected override void ActivityDidWire()
			{
			base.ActivityDidWire();
			BuildView();
			}

		private void AmountInput_Changed()
			{
			this.UpdateAmount(this.amountInput.G);
			}

		private void RemoveButton_Click(object sender, EventArgs e)
			{
			this.RemoveItem();
            }

		/// <summary>
		/// Goes two levels up the item tree; if the parent or the grandparent is missing, nothing
		/// happens.
		/// </summary>
		private void CloseButton_Click(object sender, EventArgs e)
			{
			if (ApplicationItem.Parent != null)
				{
				if (ApplicationItem.Parent.Parent != null)
					{
					UIManager.NavigateTo(ApplicationItem.Parent.Parent.Id.ToString());
					}
				}
			}

		/// <summary>
		/// Detaches the handlers attached in BuildView, skipping each widget for which
		/// AndroidExtensions.aje returns true.
		/// </summary>
		public override void OnDestroyView()
			{
			if (!AndroidExtensions.aje(this.removeButton))
				{
				this.removeButton.KHL -= RemoveButton_Click;
				}

			if (!AndroidExtensions.aje(this.amountInput))
				{
				this.amountInput.R -= AmountInput_Changed;
				}

			base.OnDestroyView();
			}

		/// <summary>
		/// Read again through CSL.Q on each access rather than cached in a field.
		/// </summary>
		protected CMSListContent CurrentItem
			{
			get
				{
				return CSL.Q<CMSListContent>(ApplicationItem, OJK.N(235973), null);
				}
			}

		/// <summary>
		/// Returns null after calling YK.H when no cart list is stored; UpdateAmount and RemoveItem
		/// both stop on null.
		/// </summary>
		protected List<CMSListContent> CartItems
			{
			get
				{
				List<CMSListContent> items = YXL.D.Get<List<CMSListContent>>(OJK.N(107552), null);
				if (items == null)
					{
					YK.H(OJK.N(238324));
					return null;
					}
				return items;
				}
			}

		/// <summary>
		/// Makes the number of cart entries with this Id match the new amount, starting from the
		/// amount stored on CurrentItem.
		/// </summary>
		protected void UpdateAmount(int amount)
			{
            List<CMSListContent> items = CartItems;
			if (items == null)
				{
				return;
				}

			// The matching entry is reused as the instance that gets added when the quantity
			// rises.
			CMSListContent item = items.FirstOrDefault(delegate(CMSListContent p) { return p.Id == CurrentItem.Id; });
			if (item == null)
				{
				YK.H(OJK.N(238383));
				return;
				}

			// The old quantity comes from CurrentItem, not from counting the list, so the two must
			// be in step before this method runs.
			int currentAmount = global::MitaDex.Global.DBInt(CurrentItem[OJK.N(235673)]);

			// Example: stored 2, new 5 gives 5 − 2 = 3 passes, each adding the same entry again.
			if (currentAmount < amount)
				{
				for(int i = 0; i < amount - currentAmount; i++)
				{
					items.Add(item);
				}
			}
			else if (currentAmount > amount && amount >= 0)
			{
				for (int i = currentAmount - amount; i > 0; i--)
				{
					CMSListContent match = items.FirstOrDefault((CMSListContent k) => k.Id == item.Id);

                    if (match != null)
					{
						items.Remove(match);
					}
                }
			}
			// The stored amount becomes the baseline for the next change, and the subtotal is
			// amount times the item's price field, e.g. 3 × 2.5 = 7.5.
			CurrentItem[OJK.N(235673)] = amount;
			CurrentItem[OJK.N(235686)] = amount * global::MitaDex.Global.DBDouble(item.GetValue(OJK.N(236009)));
			this.contentView.DataBind(CurrentItem, false);
			}

		protected void RemoveItem()
			{
			List<CMSListContent> items = CartItems;
			if (items == null)
				{
				return;
				}

			// Removes every unit of this Id at once, whatever the quantity.
			items.RemoveAll(IsCurrentItem);

			if (ApplicationItem.Parent != null)
				{
				UIManager.NavigateTo(ApplicationItem.Parent.Id.ToString());
				}
			}


		/// <summary>
		/// Builds the tree scroll view → vertical container → [template view, spinner, button row];
		/// the order of the AddView calls sets the order on screen.
		/// </summary>
		private void BuildView() {
			ScrollView scrollView = this.GetRootViewAs<ScrollView>(true);

			container = new Pelvedor.DWLinearLayout(this.Context);
			container.YIN(Android.Widget.Orientation.Vertical);

			// Uses the layout definition stored on ApplicationItem, or the fixed fallback key when
			// that value is null or empty.
			this.contentView	= Pelvedor.LayoutManager.BuildView(Pelvedor.LayoutTemplate.LoadDefinition(BasicExtensions.OrWhenNullOrEmpty(ApplicationItem[OJK.N(238488)], OJK.N(238525))), this.Context, this.container, ApplicationItem.OT, this);
			this.contentView.DataBind(CurrentItem, false);

			this.amountInput	= new Pelvedor.Widgets.DWSpinner(this.Context, ApplicationItem.OT);
			this.amountInput.R               += AmountInput_Changed;
			// Starts at the stored quantity and is held between 1 and 1000, so the spinner never
			// asks for zero units.
			this.amountInput.G               = global::MitaDex.Global.DBInt(CurrentItem[OJK.N(235673)]);
			this.amountInput.MinValue		 = 1;
			this.amountInput.MaxValue		 = 1000;

			removeButton					 = new DWButton(this.Context, ApplicationItem.OT);
			this.removeButton.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent){ Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15};
			this.removeButton.Text           = L.S[OJK.N(241731)];
			this.removeButton.SetPadding(15, 15, 15, 15); 
			this.removeButton.KHL            += RemoveButton_Click;

			closeButton						 = new DWButton(this.Context, ApplicationItem.OT);
			this.closeButton.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent){ Gravity = GravityFlags.CenterVertical, BottomMargin = 15, TopMargin = 15, LeftMargin = 15, RightMargin = 15};
			this.closeButton.Text            = L.S[OJK.N(241764)];
            this.closeButton.SetPadding(15, 15, 15, 15);
			this.closeButton.KHL             += CloseButton_Click;


			container.AddView(this.amountInput, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.CenterVertical,
				BottomMargin = 15,
				TopMargin = 15,
				LeftMargin = 15,
				RightMargin = 15
			});

			// Vertical row with Close above Remove, each given weight 0.5.
			LinearLayout linearLayout					 = new LinearLayout(this.Context);
			linearLayout.Orientation                     = Android.Widget.Orientation.Vertical;
			linearLayout.LayoutParameters				 = new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
			linearLayout.AddView(this.closeButton, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity							= GravityFlags.CenterVertical,
				BottomMargin					= 15,
				TopMargin						= 15,
				LeftMargin						= 15,
				RightMargin						= 15,
				Weight							= 0.5f
			});

			linearLayout.AddView(this.removeButton, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity							= GravityFlags.CenterVertical,
				BottomMargin					= 15,
				TopMargin						= 15,
				LeftMargin						= 15,
				RightMargin						= 15,
				Weight							= 0.5f
			});

			this.container.AddView(linearLayout, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity			= GravityFlags.CenterVertical,
				BottomMargin	= 15,
				TopMargin		= 15,
				LeftMargin		= 15,
				RightMargin		= 15
			});

			scrollView.AddView(this.container);

		}

		/// <summary>
		/// Passed to RemoveAll as a predicate; matches by Id against CurrentItem.
		/// </summary>
		private Boolean IsCurrentItem(CMSListContent item) {
			return item.Id == CurrentItem.Id;
		}
	}
}
