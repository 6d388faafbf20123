/*
 * Edits how many times one entry appears in the list exposed by CartItems. QBI calls BuildLayout,
 * which binds CurrentItem to an item view and stacks a quantity picker and two buttons beneath it
 * inside the root scroll view. Picker changes flow through OnQuantityChanged into UpdateQuantity.
 * UpdateQuantity grows or shrinks the run of matching entries, rewrites two fields on CurrentItem
 * and rebinds the item view. The remove button deletes every matching entry, and the continue
 * button passes a grandparent Id to WE.vt. CurrentItem and CartItems re-read their source on every
 * access instead of being cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
  [MEU(2130903081)]
  [WEU(2131427491)]
  sealed class IKU : VK
  {
    #region constant definitions
    /// <summary>
    /// Item markup: an 80x80 image beside a bold name and a description cut to 70 characters by
    /// AM:TruncateWithDots. A divider follows, then a row of Amount, "x" and Price formatted as
    /// currency, with SubTotal right-aligned in bold.
    /// </summary>
    internal const string ItemTemplate = "<container direction=\"vertical\"><container direction=\"horizontal\" padding=\"0\" height=\"content_wrap\"><image data-field=\"ImageId\" width=\"80\" height=\"80\" gravity=\"Top\" scaletype=\"ScaleAspectFit\" padding=\"11,0,0,11\"></image><container direction=\"vertical\" padding=\"11\" gravity=\"top\"><label data-field=\"name\" fontSize=\"17\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"2\" padding=\"0,0,5,0\"/><label value=\"AM:TruncateWithDots([{data:Description}],[70])\" fontSize=\"15\" TextColor=\"BodyColor\" ContentAlignment=\"left\" padding=\"0\" maxlines=\"3\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image><container direction=\"horizontal\" padding=\"5,11,5,105\" height=\"content_wrap\"><container direction=\"horizontal\" padding=\"0\"><label data-field=\"Amount\" fontSize=\"15\" width=\"wrap_content\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"left\" maxlines=\"1\"/><label value=\"x\" fontSize=\"15\" width=\"wrap_content\" padding=\"0,5,0,5\" TextColor=\"Supportcolor\" ContentAlignment=\"left\" /><label value=\"AM:FormatCurrency([{data:Price}])\" fontSize=\"15\" width=\"wrap_content\" TextColor=\"Supportcolor\" contentAlignment=\"left\" maxlines=\"1\"/></container><container direction=\"vertical\" width=\"wrap_content\" padding=\"0\"><label value=\"AM:FormatCurrency([{data:SubTotal}])\" width=\"wrap_content\" fontSize=\"16\" bold=\"1\" TextColor=\"TitleColor\" contentAlignment=\"right\" maxlines=\"1\"/></container></container><image value=\"\" backgroundColor=\"SupportColor\" height=\"1\" width=\"fill_parent\" gravity=\"bottom\" padding=\"0\"></image></container>";
    #endregion constant definitions

    #region private and protected fields
    private EYU quantityPicker;
    private DWButton removeButton;
    private DWButton continueButton;
    /// <summary>
    /// View bound to CurrentItem; UpdateQuantity passes the changed item back to EU so the shown
    /// values follow the new quantity.
    /// </summary>
    private KLI itemView;
    private NM container;
    #endregion private and protected fields

    #region constructors
    public IKU()
    {
    }

    /// <summary>
    /// Constructor the Xamarin.Android runtime uses to wrap an existing Java instance; it only
    /// forwards to the base.
    /// </summary>
    public IKU(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
    }
    #endregion constructors

    #region partial onCreateView methods
    protected override void QBI()
    {
      base.QBI();
      BuildLayout();
    }
    #endregion partial onCreateView methods

    #region private and protected properties

    /// <summary>
    /// Entry being edited, fetched from ApplicationItem through EDI.N with a null default. It is
    /// evaluated on every access, so the lambdas that use it re-read it for each list element.
    /// </summary>
    protected CMSListContent CurrentItem
    {
      get
      {
        return EDI.N<CMSListContent>(ApplicationItem, WEB.U(167501), (CMSListContent)null);
      }
    }

    /// <summary>
    /// List that the edits change, read from CVI.D.D under a fixed key. A missing list is logged
    /// through ZWI.NU and returned as null, and every caller in this class stops early on null.
    /// </summary>
    protected List<CMSListContent> CartItems
    {
      get
      {
        List<CMSListContent> list = CVI.D.D<List<CMSListContent>>(WEB.U(167156), (List<CMSListContent>)null);
        if (list == null)
        {
          ZWI.NU(WEB.U(173251), new object[0]);
          return (List<CMSListContent>) null;
        }
        return list;
      }
    }
    #endregion private and protected properties

    #region UI Control Business Logic

    private void OnQuantityChanged()
    {
      UpdateQuantity(this.quantityPicker.W);
    }

    /// <summary>
    /// Brings the number of entries sharing CurrentItem's Id to quantity. The starting count is the
    /// value stored on CurrentItem under WEB.U(167181), not a count of the list. Example: stored 2
    /// and requested 5 appends 3 references to the first match; stored 5 and requested 2 removes 3
    /// entries. A negative quantity changes no entries but is still written back.
    /// </summary>
    protected void UpdateQuantity(int quantity)
    {
      List<CMSListContent> cartItems = this.CartItems;
      if (cartItems == null)
        return;
      // Without an entry carrying CurrentItem's Id, the change is logged and nothing is updated,
      // not even the stored count.
      CMSListContent cmsListContent = cartItems.FirstOrDefault<CMSListContent>((Func<CMSListContent, bool>) (x => x.Id == this.CurrentItem.Id));
      if (cmsListContent == null)
      {
        ZWI.NU(WEB.U(173310), new object[0]);
        return;
      }
      int currentQuantity = ZRI.amu(this.CurrentItem[WEB.U(167181)]);
      if (currentQuantity < quantity)
      {
        // Appends the same found object each time, so all added entries share one reference.
        for (int index = 0; index < quantity - currentQuantity; ++index)
          cartItems.Add(cmsListContent);
      }
      else if (currentQuantity > quantity && quantity >= 0)
      {
        // Each pass removes the first remaining entry with the Id; once no match is left, the
        // remaining passes do nothing.
        for (int index = currentQuantity - quantity; index > 0; --index)
        {
          CMSListContent existingItem = cartItems.FirstOrDefault<CMSListContent>((Func<CMSListContent, bool>) (x => x.Id == cmsListContent.Id));
          if (existingItem != null)
            cartItems.Remove(existingItem);
        }
      }
      this.CurrentItem[WEB.U(167181)] = (object) quantity;
      // Multiplies quantity by the number ZRI.anc reads from the entry under WEB.U(167537):
      // quantity 3 and a read value of 4 store 12.
      this.CurrentItem[WEB.U(167194)] = (object) (quantity * ZRI.anc(cmsListContent.GetValue(WEB.U(167537))));
      this.itemView.EU((object) this.CurrentItem, false);
    }

    protected void RemoveItem()
    {
      List<CMSListContent> cartItems = this.CartItems;
      if (cartItems == null)
        return;
      // Removes every entry with CurrentItem's Id whatever the stored count, then reports the
      // parent's Id to WE.vt when a parent exists.
      cartItems.RemoveAll(x => x.Id == this.CurrentItem.Id);
      if (ApplicationItem.Parent != null)
        WE.vt(ApplicationItem.Parent.Id.ToString());
    }

    private void OnRemoveClick(object sender, EventArgs e)
    {
      RemoveItem();
    }

    private void OnContinueClick(object sender, EventArgs e)
    {
      // Needs both a parent and a grandparent; with either one missing, the click does nothing.
      if (ApplicationItem.Parent == null || ApplicationItem.Parent.Parent == null)
        return;
      WE.vt(ApplicationItem.Parent.Parent.Id.ToString());
    }
    #endregion UI Control Business Logic

    #region partial onDestroyView methods

    /// <summary>
    /// Detaches the remove and picker handlers only for views that AndroidExtensions.aay does not
    /// flag, and does so before the base tears the view down.
    /// </summary>
    public override void OnDestroyView()
    {
      if (!AndroidExtensions.aay((View) this.removeButton))
        this.removeButton.YM -= new EventHandler(this.OnRemoveClick);
      if (!AndroidExtensions.aay((View) this.quantityPicker))
        this.quantityPicker.Y -= new Action(this.OnQuantityChanged);
      base.OnDestroyView();
    }
    #endregion partial onDestroyView methods

    #region build userinterface
    /// <summary>
    /// The item view is bound before the picker exists. The picker starts from the same stored
    /// count that UpdateQuantity later compares against.
    /// </summary>
    private void BuildLayout()
    {
      ScrollView scrollView = this.GetRootViewAs<ScrollView>(true);
      this.container = new NM(this.Context);
      this.container.TZI(Orientation.Vertical);
      this.itemView = FQ.IU(KLI.GU(YDI.N(this.ApplicationItem[WEB.U(169940)], WEB.U(169977))), this.Context, (View) this.container, this.ApplicationItem.Style, (Fragment) this);
      this.itemView.EU((object) this.CurrentItem, false);

      this.quantityPicker = new EYU(this.Context, this.ApplicationItem.Style);
      this.quantityPicker.Y += new Action(this.OnQuantityChanged);
      this.quantityPicker.W = ZRI.amu(this.CurrentItem[WEB.U(167181)]);
      this.quantityPicker.MinValue = new int?(1);
      this.quantityPicker.MaxValue = new int?(1000);

      this.removeButton = new DWButton(this.Context, this.ApplicationItem.Style);
      // -2 is LayoutParams.WrapContent and -1 is MatchParent; margins and padding of 15 are raw
      // pixels, not density-independent units.
      this.removeButton.LayoutParameters = new LinearLayout.LayoutParams(-2, -2)
      {
        Gravity = GravityFlags.CenterVertical,
        BottomMargin = 15,
        TopMargin = 15,
        LeftMargin = 15,
        RightMargin = 15
      };
      this.removeButton.Text = HGI.R[WEB.U(173183)];
      this.removeButton.SetPadding(15, 15, 15, 15);
      this.removeButton.YM += new EventHandler(this.OnRemoveClick);

      this.continueButton = new DWButton(this.Context, this.ApplicationItem.Style);
      this.continueButton.LayoutParameters = new LinearLayout.LayoutParams(-2, -2)
      {
        Gravity = GravityFlags.CenterVertical,
        BottomMargin = 15,
        TopMargin = 15,
        LeftMargin = 15,
        RightMargin = 15
      };
      this.continueButton.Text = HGI.R[WEB.U(173216)];
      this.continueButton.SetPadding(15, 15, 15, 15);
      this.continueButton.YM += new EventHandler(this.OnContinueClick);

      this.container.AddView((View) this.quantityPicker, new LinearLayout.LayoutParams(-1, -2)
      {
        Gravity = GravityFlags.CenterVertical,
        BottomMargin = 15,
        TopMargin = 15,
        LeftMargin = 15,
        RightMargin = 15
      });

      LinearLayout buttonLayout = new LinearLayout(this.Context);
      buttonLayout.Orientation = Orientation.Vertical;
      buttonLayout.LayoutParameters = new ViewGroup.LayoutParams(-1, -2);
      buttonLayout.AddView((View) this.continueButton, new LinearLayout.LayoutParams(-1, -2)
      {
        Gravity = GravityFlags.CenterVertical,
        BottomMargin = 15,
        TopMargin = 15,
        LeftMargin = 15,
        RightMargin = 15,
        Weight = 0.5f
      });
      buttonLayout.AddView((View) this.removeButton, new LinearLayout.LayoutParams(-1, -2)
      {
        Gravity = GravityFlags.CenterVertical,
        BottomMargin = 15,
        TopMargin = 15,
        LeftMargin = 15,
        RightMargin = 15,
        Weight = 0.5f
      });

      this.container.AddView(buttonLayout, new LinearLayout.LayoutParams(-1, -2)
      {
        Gravity = GravityFlags.CenterVertical,
        BottomMargin = 15,
        TopMargin = 15,
        LeftMargin = 15,
        RightMargin = 15
      });
      scrollView.AddView((View) this.container);
    }
    #endregion build userinterface
  }
}
