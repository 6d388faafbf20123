/*
 * Shows a list of CMSListContent entries through TLF and renders each entry in an LLF cell. TLF
 * sets each cell's extra text line after the base binding. On a cell tap it points one reused
 * child item at RLF, passing the tapped content, or at KLF, passing the content id, and hands the
 * item to JP. LLF looks up its views once from a layout and styles them in ApplyTheme. It receives
 * text and image values through UO, KO, QO and JP, and drops its view references in LO, which
 * Dispose also runs.
 */
namespace A
{
  using Android.Graphics;
  using Android.Support.V4.View;
  using Android.Text;
  using Android.Views;
  using Android.Widget;
  using Pelvedor;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using Android.Content;
  using Android.Graphics.Drawables;
  using Android.Runtime;
  using Android.Content.Res;
  using Java.Interop;
  using System.Diagnostics;
  using Android.Views.InputMethods;
  using Android.Graphics.Drawables.Shapes;
  using LayoutParams = Android.Widget.LinearLayout.LayoutParams;
  using Newtonsoft.Json;
  using Pelvedor.StaticResources;
  using Android.Support.V4.Content;

  sealed class TLF : XD<CMSListContent, LinearLayout, LLF<CMSListContent>>
  {
    private RBF detailItem;

    public TLF(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
    {
    }

    internal override bool EF { get { return false; } }

    protected override void WF()
    {
      base.WF();

      // RA is called without awaiting its result, so WF returns while that call may still be
      // running.
      var loading = RA<object>(null, false).ConfigureAwait(false);
    }

    protected override void PO(Int32 position, LLF<CMSListContent> cell, CMSListContent content)
    {
      base.PO(position, cell, content);
      // A missing value, or one that is not a string, becomes an empty string, which makes JP
      // collapse the extra line.
      cell.JP(content[XVA.G(201989)] as String ?? String.Empty);
    }

    protected override void WO(LLF<CMSListContent> cell)
    {
      base.WO(cell);

      // A cell with no content bound has nothing to open.
      if (cell.DataObject == null) { return; }

      String childKey;

      // A string under this key selects the RLF branch; any other value, including null or a
      // non-string, falls through to the KLF branch.
      if ((childKey = cell.DataObject[XVA.G(202012)] as String) != null)
      {
        if (this.detailItem == null)
        {
          // The empty caption given here is replaced by the parent's caption right below.
          this.detailItem = ApplicationItem.CreateChild(String.Empty, typeof(RLF));
        }

        // Needed because detailItem may have been created by the other branch with the other
        // controller type.
        if (this.detailItem.ControllerType != typeof(RLF)) { this.detailItem.ControllerType = typeof(RLF); }

        this.detailItem.Caption = ApplicationItem.Caption;
        this.detailItem.Widget = ApplicationItem.Widget;

        this.detailItem[XVA.G(106155)] = XVA.G(144432);
        this.detailItem[XVA.G(202043)] = childKey;

        // The whole tapped content goes in as an argument under the same key that
        // RLF.ActivityDidWire reads its header content from.
        this.detailItem.Arguments[XVA.G(201686)] = cell.DataObject;
        NVF.I(ApplicationItem)[XVA.G(201630)] = XVA.G(83629);

        ((IP)this).JP(this.detailItem);
      }
      else
      {
        if (this.detailItem == null)
        {
          this.detailItem = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof(KLF));
        }

        if (this.detailItem.ControllerType != typeof(KLF)) { this.detailItem.ControllerType = typeof(KLF); }

        this.detailItem.Caption = ApplicationItem.Caption;
        this.detailItem.Widget = ApplicationItem.Widget;

        // This branch passes only the id as a string plus the external data source id, the same
        // pair that RLF.OpenDetail sets.
        this.detailItem.DataObject = cell.DataObject.Id.ToString();
        this.detailItem.Arguments[XVA.G(201734)] = cell.DataObject.ExternalDataSourceID;
        ((IP)this).JP(this.detailItem);
      }

    }  

    private static String GetTitle(CMSListContent content)
    {
      return content.Name;
    }

    private static String GetDescription(CMSListContent content)
    {
      return content.Description;
    }

    /// <summary>
    /// Chooses the image source in order: the URL built by OJN.G when Url is set, otherwise ImageId
    /// as it is, otherwise an empty string.
    /// </summary>
    private static String GetImageUrl(CMSListContent content)
    {
      if (!string.IsNullOrEmpty(content.Url)) 
      {
        String url = OJN.G(content);

        try
        {
          // Everything from the last occurrence of the second marker onward is replaced by the
          // suffix plus the original extension. Example: in a 30-character URL ending in ".jpg"
          // whose last second marker starts at index 20, characters 20 to 29 are dropped and the
          // suffix and ".jpg" are appended.
          if (url.Contains(XVA.G(201796)))
          {
            url = url.Remove(url.LastIndexOf(XVA.G(88185))) + XVA.G(201817) + System.IO.Path.GetExtension(url);
          }
        }
        catch (Exception ex)
        {
          AndroidExtensions.Debug(ex);
        }

        return url; }
      else if (!string.IsNullOrEmpty(content.ImageId)) {  return content.ImageId; }

      return "";
    }
  }

  sealed class LLF<T0> : ZY<T0>, IDisposable
  {
    private TextView titleView;
    private TextView descriptionView;
    private TextView dateView;
    private TextView additionalInformationView;
    private DWImageView imageView;
    private XB view;
    private T0 dataObject;
    private Object tag;

    public LLF(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
    {
    }

    public LLF(Pelvedor.Style style) : base(style)
    {
    }

    /// <summary>
    /// Only this constructor looks up the five child views; cells built by the other constructors
    /// keep them null.
    /// </summary>
    public LLF(XB layout, Pelvedor.Style style) : base(layout, style)
    {
      Title = layout.G<TextView>(2131427545);
      Description = layout.G<TextView>(2131427546);
      AdditionalInformation = layout.G<TextView>(2131427562);
      ImageView = layout.G<DWImageView>(2131427544);
      Date = layout.G<TextView>(2131427644);

      ImageView.ShowDefaultImage = true;
    }

    public TextView Title { get { return this.titleView; } private set { this.titleView = value; } }
    public TextView Description { get { return this.descriptionView; } private set { this.descriptionView = value; } }
    public TextView Date { get { return this.dateView; } private set { this.dateView = value; } }
    public TextView AdditionalInformation { get { return this.additionalInformationView; } private set { this.additionalInformationView = value; } }
    public DWImageView ImageView { get { return this.imageView; } private set { this.imageView = value; } }

    public override XB View { get { return this.view; } set { this.view = value; } }
    public override T0 DataObject { get { return this.dataObject; } set { this.dataObject = value; } }
    public override Object Tag { get { return this.tag; } set { this.tag = value; } }

    public override void LO()
    {
      LLN marker = LLN.I(XVA.G(202152));

      // The null check covers a cell whose image view was never found or was already cleared by an
      // earlier LO.
      if (ImageView != null)
      {
        ImageView.Z();
      }

      ImageView = null;
      Title = null;
      Description = null;
      AdditionalInformation = null;

      Tag = null;

      base.LO();
    }


    public override void ApplyTheme()
    {
      var stateColors = new List<KeyValuePair<Int32, Int32>>();

      // The two state entries use the style's color only when TO.N reports true for that key. The
      // entry keyed 0 is appended last in every case, so without the two state entries the title
      // gets only the KS.G color.
      if (TO.N(XVA.G(84797), true))
      {
        stateColors.Add(new KeyValuePair<Int32, Int32>(16842913, (Int32)TO.G[XVA.G(84797)]));
        stateColors.Add(new KeyValuePair<Int32, Int32>(16842919, (Int32)TO.G[XVA.G(84797)]));
      }
      stateColors.Add(new KeyValuePair<Int32, Int32>(0, (Int32)KS.G));

      Title.SetTextColor(FOF.G(stateColors.ToArray()));

      Title.G(TO, "");
      Description.SetTextColor(TO.BodyColor);
       
      Description.G(TO, "");
      Description.SetTextColor(TO.BodyColor); 
      Description.G(TO, ""); 

      AdditionalInformation.SetTextColor(Color.Black);
      AdditionalInformation.G(TO, "");
      // Starts hidden but still taking up space; JP later switches it to Visible or Gone depending
      // on the text.
      AdditionalInformation.Visibility = ViewStates.Invisible;

      Date.SetTextColor(TO.SubscriptColor);
      Date.G(TO, "");

      // Draws a 2-pixel border with 7 pixels of padding, in a color derived from the body color.
      ApplyImageBorder(FOF.G(TO.BodyColor, 0.2F), 2, 7);
    }

    public override void UO(String text)
    {
      Title.jkr(text, true);
    }

    public override void KO(String text)
    {
      Description.jkr(text, true);
    }

    public override void QO(String url)
    {
      ImageView.ImageUrl = url;
    }

    public void JP(String text)
    {
      this.AdditionalInformation.jkr(text, false);
      // Null or empty text uses Gone, so the line takes no space; any other text makes it visible.
      AdditionalInformation.Visibility = !string.IsNullOrEmpty(text) ? ViewStates.Visible : ViewStates.Gone;
    }

    private void ApplyImageBorder(Color borderColor, Int32 strokeWidth = 1, Int32 padding = 0)
    {
      if (ImageView.jkn()) { return; }

      Android.Graphics.Rect bounds = new Android.Graphics.Rect();
      ImageView.GetDrawingRect(bounds);

      GradientDrawable background = new GradientDrawable();
      background.SetColor((Int32)Android.Graphics.Color.White);
      // The background takes the view's drawing rectangle at the moment this runs.
      background.SetSize(bounds.Width(), bounds.Height());
      background.SetStroke(strokeWidth, borderColor);
      // Padding insets the image inside the white background so the stroke stays visible around
      // it; 0 or less leaves the view's existing padding as it is.
      if (padding > 0)
      {
        ImageView.SetPadding(padding, padding, padding, padding);
      }
      ImageView.SetBackgroundDrawable(background);
      ImageView.Invalidate();
    }

    public void Dispose()
    {
      // Dispose only forwards to LO, so it releases the same references.
      LO();
    }
  }
}
