/*
 * Lets the user set how many units of one credit product are selected, in an app-state list that
 * holds one entry per unit. CreateView runs from OnContentCreated and builds a scrolling panel
 * with the bound item summary, a quantity field limited to 1–1000, and cancel and save buttons.
 * Each field change goes through SetRequiredCreditsFor, which adds or removes list entries, writes
 * the new quantity and subtotal into Item and rebinds the summary. Save dismisses the parent
 * screen and cancel the grandparent. The field and save handlers are detached in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	[LayoutResource(2130903081)]
	[ContainerResource(2131493045)]
	internal sealed class InternalChargingCreditsClaimFragment : CMSViewFragment
	{
		#region Private Fields
		/// <summary>
		/// These view fields stay null until CreateView runs, which is why OnDestroyView checks
		/// them before detaching.
		/// </summary>
		private CalbetraEntryField amountField;
		private DWButton saveButton;
		private DWButton cancelButton;
		/// <summary>
		/// Renders Item into orderContainer; SetRequiredCreditsFor rebinds it after each quantity
		/// change.
		/// </summary>
		private LayoutBinding OrderBind;
		private LinearPanel orderContainer;
		#endregion

		#region FragmentLayout
		/// <summary>
		/// Item markup: image, name and a description cut to 70 characters, a divider, then amount
		/// "x" price on the left and the subtotal on the right, both as currency.
		/// </summary>
		internal const string FragmentLayout =
@"<container direction=""vertical""><container direction=""horizontal"" padding=""0"" height=""content_wrap""><image data-field=""ImageId"" width=""80"" height=""80"" gravity=""Top"" scaletype=""ScaleAspectFit"" padding=""11,0,0,11""></image><container direction=""vertical"" padding=""11"" gravity=""top""><label data-field=""name"" fontSize=""17"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""left"" maxlines=""2"" padding=""0,0,5,0""/><label value=""AM:TruncateWithDots([{data:Description}],[70])"" fontSize=""15"" TextColor=""BodyColor"" ContentAlignment=""left"" padding=""0"" maxlines=""3""/></container></container><image value="""" backgroundColor=""SupportColor"" height=""1"" width=""fill_parent"" gravity=""bottom"" padding=""0""></image><container direction=""horizontal"" padding=""5,11,5,105"" height=""content_wrap""><container direction=""horizontal"" padding=""0""><label data-field=""Amount"" fontSize=""15"" width=""wrap_content"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""left"" maxlines=""1""/><label value=""x"" fontSize=""15"" width=""wrap_content"" padding=""0,5,0,5"" TextColor=""Supportcolor"" ContentAlignment=""left"" /><label value=""AM:FormatCurrency([{data:Price}])"" fontSize=""15"" width=""wrap_content"" TextColor=""Supportcolor"" contentAlignment=""left"" maxlines=""1""/></container><container direction=""vertical"" width=""wrap_content"" padding=""0""><label value=""AM:FormatCurrency([{data:SubTotal}])"" width=""wrap_content"" fontSize=""16"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""right"" maxlines=""1""/></container></container><image value="""" backgroundColor=""SupportColor"" height=""1"" width=""fill_parent"" gravity=""bottom"" padding=""0""></image></container>";
		#endregion

		#region Own Constructor
		public InternalChargingCreditsClaimFragment()
		{
		}

		public InternalChargingCreditsClaimFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
		#endregion

		#region Controller Methods
		protected override void OnContentCreated()
		{
			base.OnContentCreated();
			CreateView();
		}

		public override void OnDestroyView()
		{
			// The views may never have been created or may already be disposed. Detaching stops
			// their events from reaching this fragment once its view is gone.
			if (!AndroidExtensions.IsNullOrDisposed(saveButton))
			{
				saveButton.Tapped -= new EventHandler(ClickSaveBtn);
			}
			if (!AndroidExtensions.IsNullOrDisposed(amountField))
			{
				amountField.Changed -= new Action(ChangedAmountField);
			}
			base.OnDestroyView();
		}
		#endregion

		#region Public Properties

		#region CMSListContent Item
		protected CMSListContent Item
		{
			get
			{
				// Read from the screen arguments on every access, with null when absent;
				// SetRequiredCreditsFor writes its field updates into the object returned here.
				return ApplicationItem.Argument<CMSListContent>(EncodedStrings.Get(236973), null);
			}
		}
		#endregion

		#region Defaulted as a List of CMSListContent
		protected List<CMSListContent> SelectedCreditProducts
		{
			get
			{
				// When the app-state list is absent, a log line is written and null is returned,
				// and every caller then returns without changes.
				List<CMSListContent> items = AppState.Current.Get<List<CMSListContent>>(EncodedStrings.Get(108212), null);
				if (null == items)
				{
					ContextLog.Write(EncodedStrings.Get(239324));
					return null;
				}
				return items;
			}
		}
		#endregion
		#endregion

		#region Protected Methods
		/// <summary>
		/// Sets the associated CreditProduct quantity.
		/// </summary>
		protected void SetRequiredCreditsFor(int quantity)
		{
			// If Item has no entry in the list yet, a log line is written and nothing changes.
			var selectedProducts = SelectedCreditProducts;
			if (null == selectedProducts)
			{
				return;
			}

			// Try to obtain the current selected item.
			CMSListContent toClone = selectedProducts.FirstOrDefault(creditProduct =>
				creditProduct.Id == Item.Id);

			if (null == toClone)
			{
				ContextLog.Write(EncodedStrings.Get(239383));
				return;
			}

			// Obtains the amount that is currently selected.
			var currentAmount = ValueConverter.AsInt(Item[EncodedStrings.Get(236673)]);

			// When we need to increment the selection...
			if (currentAmount < quantity)
			{
				for (int i = 0; i < quantity - currentAmount; i++)
				{
					selectedProducts.Add(toClone);
				}
			} else if (currentAmount > quantity && quantity >= 0)
			{
				for (int i = currentAmount - quantity; i > 0; i--)
				{
					// Each pass removes the first entry with this id; if fewer entries exist than
					// expected, the missing passes remove nothing.
					var toRemove = selectedProducts.FirstOrDefault(itemProduct => itemProduct.Id == toClone.Id);
					if (null != toRemove)
					{
						var result  = selectedProducts.Remove(toRemove);
					}
				}
			}

			// Updates the values in the current item.
			Item[EncodedStrings.Get(236673)] = quantity;
			// The subtotal uses the price from the list entry, not from Item: for example 3 × 2.5
			// gives 7.5.
			Item[EncodedStrings.Get(236686)] = quantity * ValueConverter.AsFloat(toClone.GetValue(EncodedStrings.Get(237009)));

			// Force rebinding of current object.
			OrderBind.Rebind(Item, false);
		}

		/// <summary>
		/// Removes the current item from the selection and dismisses the parent screen.
		/// </summary>
		protected void DismissSelf()
		{
			// Every entry with Item's id is removed, whatever the quantity, before the parent
			// screen is asked to dismiss.
			var selectedProducts = SelectedCreditProducts;
			if (null == selectedProducts)
			{
				return;
			}
			selectedProducts.RemoveAll(EqualsToSelected);
			if (null != ApplicationItem.Parent)
			{
				ScreenEvents.TriggerDismissScreenRequest(ApplicationItem.Parent.Id.ToString());
			}
		}
		#endregion

		#region Private Methods
		private void CreateView()
		{
			// Create the scroll view and the base container.
			var scrollView = CreateScrollView<ScrollView>(true);
			orderContainer = new LinearPanel(AndroidContext);
			orderContainer.SetOrientation(Orientation.Vertical);

			// Creates the OrderBind object
			OrderBind = LayoutEngineBuilder.Parse(LayoutBinding.ParseDefinition(StringHelper.DefaultIfEmpty(ApplicationItem[EncodedStrings.Get(239488)], EncodedStrings.Get(239525))),
				AndroidContext, orderContainer, ApplicationItem.Design, this);

			OrderBind.Rebind(Item, false);

			// The field starts at Item's current amount. Its 1–1000 limits mean it cannot itself
			// request zero units.
			amountField = new CalbetraEntryField(AndroidContext, ApplicationItem.Design);
			amountField.Changed += new Action(ChangedAmountField);
			amountField.Value = ValueConverter.AsInt(Item[EncodedStrings.Get(236673)]);
			amountField.MinValue = 1;
			amountField.MaxValue = 1000;

			saveButton = new DWButton(AndroidContext, ApplicationItem.Design)
			{
				LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
				{
					Gravity = GravityFlags.CenterVertical,
					BottomMargin = 15,
					TopMargin = 15,
					LeftMargin = 15,
					RightMargin = 15
				},
				Text = Localization.Strings[EncodedStrings.Get(242731)]
			};
			saveButton.SetPadding(15, 15, 15, 15);
			saveButton.Tapped += new EventHandler(ClickSaveBtn);

			cancelButton = new DWButton(AndroidContext, ApplicationItem.Design)
			{
				LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent)
				{
					Gravity = GravityFlags.CenterVertical,
					BottomMargin = 15,
					TopMargin = 15,
					LeftMargin = 15,
					RightMargin = 15
				},
				Text = Localization.Strings[EncodedStrings.Get(242764)]
			};
			cancelButton.SetPadding(15, 15, 15, 15);
			cancelButton.Tapped += new EventHandler(ClickCancelBtn);

			orderContainer.AddView(amountField, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.CenterVertical,
				BottomMargin = 15,
				TopMargin = 15,
				LeftMargin = 15,
				RightMargin = 15
			});

			// Cancel sits above save in a vertical panel placed under the quantity field.
			var buttonsPanel = new LinearLayout(AndroidContext);
			buttonsPanel.Orientation = Orientation.Vertical;
			buttonsPanel.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			buttonsPanel.AddView(cancelButton, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.CenterVertical,
				BottomMargin = 15,
				TopMargin = 15,
				LeftMargin = 15,
				RightMargin = 15,
                Weight = 0.5f,
            });
			buttonsPanel.AddView(saveButton, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.CenterVertical,
				BottomMargin = 15,
				TopMargin = 15,
				LeftMargin = 15,
				RightMargin = 15,
                Weight = 0.5f,
            });
			orderContainer.AddView(buttonsPanel, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent)
			{
				Gravity = GravityFlags.CenterVertical,
				BottomMargin = 15,
				TopMargin = 15,
				LeftMargin = 15,
				RightMargin = 15
			});

			scrollView.AddView(orderContainer);
		}
		/// <summary>
		/// Defines if current item matches.
		/// </summary>
		private bool EqualsToSelected(CMSListContent CR) {
			// Matches by id alone, re-reading Item on each call.
			return CR.Id == Item.Id;
		}
		#endregion

		#region Event Delegation
		private void ChangedAmountField()
		{
			// Each field change is applied to the list at once, so save has nothing left to write.
			SetRequiredCreditsFor(amountField.Value);
		}

		private void ClickSaveBtn(object sender, EventArgs e)
		{
			// Save only closes the parent screen; the quantity changes were already applied as
			// they were made.
			if (null != ApplicationItem.Parent)
			{
				ScreenEvents.TriggerDismissScreenRequest(ApplicationItem.Parent.Id.ToString());
			}
		}

		private void ClickCancelBtn(object sender, EventArgs e)
		{
			// Needs both a parent and a grandparent, and closes the grandparent. It does not undo
			// quantity changes already applied to the list.
			if (null != ApplicationItem.Parent)
			{
				if (null != ApplicationItem.Parent.Parent)
				{
					ScreenEvents.TriggerDismissScreenRequest(ApplicationItem.Parent.Parent.Id.ToString());
				}
			}
		}
		#endregion
	}
}
