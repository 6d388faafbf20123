/*
 * Edits the quantity of one catalog entry held in a list fetched by key, where each unit is one
 * more copy of that entry in the list, and can also remove the entry entirely. ChangeAmount reads
 * the list through DataSource and adds or strips copies to reach the new count. It then writes the
 * count and a derived total back onto the entry for the current ApplicationItem and passes the
 * list to the adapter again. RemoveItemFromCart and close_Click each end by passing an ancestor's
 * Id to HM.jfh: the parent after removal, the grandparent on close.
 */
using A;
namespace Pelvedor {
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using global::Android.Runtime;
	using A;

    [NMF (2130903079)]
    [OMF (2131427476)]
    sealed partial class CatalogDetailView : IP {

	    /// <summary>
	    /// Row markup with an image, the name, the description passed to TruncateWithDots with 70,
	    /// the line amount beside a formatted price, and a formatted subtotal, separated by
	    /// one-pixel lines.
	    /// </summary>
	    internal const string EMPTY_LABEL_XML = @"<container direction=""vertical""><container direction=""horizontal"" padding=""0"" height=""content_wrap""><image data-field=""ImageId"" width=""80"" height=""80"" gravity=""Top"" scaletype=""ScaleAspectFit"" padding=""11,0,0,11""></image><container direction=""vertical"" padding=""11"" gravity=""top""><label data-field=""name"" fontSize=""17"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""left"" maxlines=""2"" padding=""0,0,5,0""/><label value=""AM:TruncateWithDots([{data:Description}],[70])"" fontSize=""15"" TextColor=""BodyColor"" ContentAlignment=""left"" padding=""0"" maxlines=""3""/></container></container><image value="""" backgroundColor=""SupportColor"" height=""1"" width=""fill_parent"" gravity=""bottom"" padding=""0""></image><container direction=""horizontal"" padding=""5,11,5,105"" height=""content_wrap""><container direction=""horizontal"" padding=""0""><label data-field=""Amount"" fontSize=""15"" width=""wrap_content"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""left"" maxlines=""1""/><label value=""x"" fontSize=""15"" width=""wrap_content"" padding=""0,5,0,5"" TextColor=""Supportcolor"" ContentAlignment=""left"" /><label value=""AM:FormatCurrency([{data:Price}])"" fontSize=""15"" width=""wrap_content"" TextColor=""Supportcolor"" contentAlignment=""left"" maxlines=""1""/></container><container direction=""vertical"" width=""wrap_content"" padding=""0""><label value=""AM:FormatCurrency([{data:SubTotal}])"" width=""wrap_content"" fontSize=""16"" bold=""1"" TextColor=""TitleColor"" contentAlignment=""right"" maxlines=""1""/></container></container><image value="""" backgroundColor=""SupportColor"" height=""1"" width=""fill_parent"" gravity=""bottom"" padding=""0""></image></container>";

        IWF amountPicker;
		DWButton up;
		DWButton next;
        DAN adapter;
        EQ itemList;

        public CatalogDetailView ()
        {
        }

        public CatalogDetailView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        protected override void WF ()
        {
            base.WF ();
            ZP ();
        }

        void ApplyAmount ()
        {
            ChangeAmount (amountPicker.G);
        }

        void remove_Click (object sender, EventArgs e)
        {
            RemoveItemFromCart ();
        }

        void close_Click (object sender, EventArgs e)
        {
            // Both levels are checked, so a missing parent or grandparent skips the call instead
            // of throwing.
            if (ApplicationItem.Parent != null) {
                if (ApplicationItem.Parent.Parent != null) {
                    HM.jfh (ApplicationItem.Parent.Parent.Id.ToString ());
                }
            }
        }

        protected CMSListContent CurrentCMSListContent 
        {
            get {
                // Re-read on every access, so a method that uses it several times performs the
                // lookup each time.
                return LMN.G<CMSListContent> (ApplicationItem, XVA.G (164394), null);
            }
        }

        protected List<CMSListContent> DataSource {
            get {
                // Returns null after calling LLN.O when nothing is stored under the key; every
                // caller here returns early in that case.
                var items = JVN.G.G<List<CMSListContent>> (XVA.G (164049), null);
                if (items == null) {
                    LLN.O (XVA.G (170144), new object[0]);
                    return null;
                }
                return items;
            }
        }

        protected void ChangeAmount (int amount)
        {
            var items = DataSource;
            if (items == null) { return; }

            // The first list entry with the current Id is the reference that later copies are
            // added as, and the one the total is computed from.
            var item = items.FirstOrDefault (content => content.Id == CurrentCMSListContent.Id);
            if (item == null) {
                LLN.O (XVA.G (170203), new object[0]);
                return;
            }

            // The old count comes from the entry's stored field, not from counting copies in the
            // list. Example: stored 2 and new 5 adds 3 references to item; stored 5 and new 1 runs
            // the removal loop 4 times.
            var oldAmount = GAN.jvq (CurrentCMSListContent[XVA.G (164074)]);
            if (oldAmount < amount) {
                for (var i = 0; i < amount - oldAmount; i++) {
                    items.Add (item);
                }
            }
            else if (oldAmount > amount && amount >= 0) {
                for (var i = oldAmount - amount; i > 0; --i) {
                    // Each pass removes the first entry with this Id; List.Remove drops one
                    // occurrence, so n passes drop n copies while any remain.
                    var itemToRemove = items.FirstOrDefault (content => content.Id == item.Id);
                    if (itemToRemove != null) {
                        items.Remove (itemToRemove);
                    }
                }
            }

            // Written even when the amount is unchanged, so count and total are refreshed on every
            // call that finds the entry.
            CurrentCMSListContent[XVA.G (164074)] = amount;
            // The total is the new amount times the value GAN.jvy returns for a field of the
            // matched item; for example, amount 3 and a value of 4 give 12.
            CurrentCMSListContent[XVA.G (164087)] = amount * GAN.jvy (item.GetValue (XVA.G (164430)));

            // The list is fetched again through DataSource here rather than reusing the local
            // variable.
            adapter.N (DataSource, false);
        }

        protected void RemoveItemFromCart ()
        {
            var items = DataSource;
            if (items == null) { return; }
            // Removes every copy at once, whatever the stored amount is.
            items.RemoveAll (content => content.Id == CurrentCMSListContent.Id);

			if (ApplicationItem.Parent != null)
			{
				HM.jfh (ApplicationItem.Parent.Id.ToString ());
			}
        }
    }
}
