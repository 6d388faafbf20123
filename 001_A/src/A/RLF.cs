/*
 * Shows a grid of CMSListContent items under an optional header built from content the parent item
 * passes as an argument. Initialize subscribes the data-source events and finds the views.
 * ActivityDidWire reads the header content and picks the column count, OnWidgetStart starts
 * loading and fills the header, and OnViewCreated creates the grid helper. SetDataSource keeps a
 * copy of the items, and CA binds them through one adapter that is created on first use and
 * updated afterwards. OnShow and OnHide attach and detach the handlers, and a tap opens the item
 * in a reused KLF child.
 */
namespace A
{
  using Android.Content;
  using Android.OS;
  using Android.Runtime;
  using Android.Views;
  using Android.Views.InputMethods;
  using Android.Util;
  using Android.App;
  using Pelvedor;
  using Android.Graphics.Drawables;
  using Android.Graphics;
  using Android.Graphics.Drawables.Shapes;
  using Android.Support.V4.View;
  using Android.Net;
  using Android.Widget;
  using Android.Webkit;
  using System;
  using Java.Interop;
  using Android.Media;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using System.IO;

  internal sealed partial class RLF : DataWidgetBase<CMSListContent>
  {
    private CMSListContent headerContent;
    private GridView gridView;
    private LinearLayout headerLayout;
    private TextView emptyView;
    private TextView titleView;
    private TextView descriptionView;
    private TextView subtitleView;
    private View topDivider;
    private View bottomDivider;
    private RBF detailItem;
    private List<CMSListContent> items;
    private Boolean isClosed;
    private ZVF<CMSListContent> adapter;
    /// <summary>
    /// Set to 4 or 3 in ActivityDidWire and used by CreateItemView to size each cell as a share of
    /// the screen width.
    /// </summary>
    private int columnCount;
    private MIF gridHelper;
    /// <summary>
    /// Kept apart from gridHelper, so a value assigned before the helper exists is applied when
    /// OnViewCreated creates it.
    /// </summary>
    private Boolean gridHelperEnabled;
    private Boolean isRefreshing;

    static readonly System.Text.RegularExpressions.Regex TitlePattern = new System.Text.RegularExpressions.Regex(XVA.G(201900), System.Text.RegularExpressions.RegexOptions.Compiled);

    public RLF() : base(2130903143, 2131427434)
    {
    }

    public RLF(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
    {
    }

    internal override bool IsSharingEnabled { get { return false; } }

    internal Boolean bo_
    {
      get
      {
        return this.gridHelperEnabled;
      }
      set
      {
        this.gridHelperEnabled = value;
        if (this.gridHelper != null) { this.gridHelper.G = value; }
      }
    }

    protected override void Initialize()
    {
      base.Initialize();

      // Initialization stops here when AndroidExtensions.G reports true for this object, which
      // leaves every view field null.
      if (AndroidExtensions.G((Java.Lang.Object)this)) { return; }

      // SO removes any earlier subscriptions first, so the later call from AttachHandlers does not
      // double them.
      SO();

      this.gridView = this.FindView<GridView>(2131427681);
      this.emptyView = this.FindView<TextView>(Android.Resource.Id.Empty);
      this.headerLayout = this.FindView<LinearLayout>(2131427536);
      this.titleView = this.FindView<TextView>(2131427503);
      this.descriptionView = this.FindView<TextView>(2131427504);
      this.subtitleView = this.FindView<TextView>(2131427678);
      this.topDivider = this.FindView<View>(2131427679);
      this.bottomDivider = this.FindView<View>(2131427680);

      View attached = AndroidExtensions.NotDestroyed<GridView, View>(this.gridView, this.AttachEmptyView);
    }

    protected override void ActivityDidWire()
    {
      base.ActivityDidWire();

      this.emptyView.Text = MMN.G[XVA.G(201649)];

      if (ApplicationItem != null)
      {
        // TLF.WO stores the tapped content under this key. When headerContent stays null,
        // BindHeader hides the header.
        this.headerContent = LMN.G<CMSListContent>(ApplicationItem, XVA.G(201686));
        
        // The compared setting value gives 4 columns; any other value gives 3.
        this.columnCount = ApplicationItem[XVA.G(144435)] == XVA.G(85261) ? 4 : 3;
        this.gridView.SetNumColumns(this.columnCount);
      }
    }

    protected override void OnWidgetStart()
    {
      // Loading is not awaited, so the header is bound from the argument right away instead of
      // after the data arrives.
      var loading = AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);

      this.BindHeader();

      base.OnWidgetStart();
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
      base.OnViewCreated(view, savedInstanceState);

      this.gridHelper = new MIF(this.ContentView, this.gridView, JA, ApplicationItem.Style);
      // Applies the flag that was stored before this helper existed.
      this.gridHelper.G = bo_;

      // Items stored before the view existed are bound now, since CA returns early while the view
      // is unavailable.
      if (this.items != null) { this.CA(); }
    }


    public override void OnShow()
    {
      base.OnShow();

      AttachHandlers();

      // Reassigning the stored flag pushes it into the current grid helper again.
      bo_ = gridHelperEnabled;

      var loading = AutoAssignDataSourceAsync<object>(null, false).ConfigureAwait(false);
    }


    public override void OnHide()
    {
      DetachHandlers();

      base.OnHide();
    }


    protected override void SetDataSource(ICollection<CMSListContent> G)
    {
      base.SetDataSource(G);
      // The list is copied, so later changes to the passed collection do not reach the grid until
      // SetDataSource runs again.
      this.items = G.ToList();
    }


    private void BindHeader()
    {
      if (this.headerContent == null) 
      {
        this.headerLayout.Visibility = ViewStates.Gone;

        return;
      }

      // Without a match, or when the pattern yields only group 0, the whole name becomes the title
      // and the subtitle is emptied; otherwise two named groups supply title and subtitle.
      System.Text.RegularExpressions.Match m = TitlePattern.Match(this.headerContent.Name);

      if (m != null
          && m.Success
          && m.Groups.Count > 1)
      {
        this.titleView.jkr(m.Groups[XVA.G(86569)].Value ?? this.headerContent.Name, true);
        this.subtitleView.jkr(m.Groups[XVA.G(87083)].Value ?? string.Empty, true);
      }
      else
      {
        this.titleView.jkr(this.headerContent.Name, true);
        this.subtitleView.jkr(string.Empty, false);
      }

      this.descriptionView.jkr(this.headerContent.Description, true);

      {
        this.descriptionView.G(this.descriptionView.Text); this.subtitleView.G(this.subtitleView.Text);
      }
    }

    private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
    {
      // The id comes from the ItemViewHolder that CreateItemView attaches and BindItemView fills.
      // It is compared as a string with each stored item, and if nothing matches, OpenDetail gets
      // null and does nothing.
      String ID = ((ItemViewHolder)e.View.Tag).ContentId.ToString();

      this.OpenDetail(this.items.FirstOrDefault(item => item.Id.ToString() == ID));
    }

    private void OpenDetail(CMSListContent content)
    {
      if (content == null) { return; }

      if (this.detailItem == null)
      {
        // Created on the first tap and reused for every later tap.
        this.detailItem = ApplicationItem.CreateChild(ApplicationItem.Caption, typeof (KLF));
      }

      RBF current = this.detailItem.J();

      // The caption is the header title shown on screen, not the tapped item's name.
      this.detailItem.Caption = this.titleView.Text;
      this.detailItem.Widget = this.ApplicationItem.Widget;
      
      this.detailItem.DataObject = content.Id.ToString();

      this.detailItem.Arguments[XVA.G(201734)] = content.ExternalDataSourceID;
      ((IP)this).JP(this.detailItem);
    }


    internal void CA()
    {
      // Binding is skipped while closed, while yg is set, before any items are stored, or while
      // the view is unavailable. OnViewCreated retries when items are already present.
      if (this.isClosed || this.yg || this.items == null || !IsViewAvailable) { return; }

      // An empty list still goes on to bind the adapter, after the empty view gets its message.
      if (this.items.Count == 0) { this.emptyView.jkr(MMN.G[XVA.G(201755)], false); }

      HM.N(this.BindAdapter);
    }

    private void CreateItemView(ref View itemView)
    {
      if (this.isClosed || this.yg) { return; }

      ZCN.G(XVA.G(87004), itemView);

      XB layout = XB.G(itemView);
      ItemViewHolder holder = new ItemViewHolder();
      holder.ImageView = layout.G<DWImageView>(2131427570);
      holder.ImageView.ShowDefaultImage = true;

      // Cells are square and about one column wide. With a 1080-pixel-wide screen and 3 columns,
      // integer division gives 1080 / 3 - 5 = 355 pixels per side.
      Int32 size = MI.G.Resources.DisplayMetrics.WidthPixels / this.columnCount - 5;

      holder.ImageView.LayoutParameters = new LinearLayout.LayoutParams((int)NVF.G((float)size, ComplexUnitType.Px), (int)NVF.G((float)size, ComplexUnitType.Px));
      // The holder is kept in the tag so that BindItemView and OnItemClick can read it back.
      itemView.Tag = holder;
    }

    private void BindItemView(Int32 position, View itemView, CMSListContent content)
    {
      if (this.isClosed || this.yg) { return; }

      ItemViewHolder holder = (ItemViewHolder)itemView.Tag; 

      holder.ContentId = content.Id;
      // Same choice as TLF.GetImageUrl: the rewritten URL first, then ImageId. With neither,
      // ImageUrl is not assigned for this binding.
      if (!string.IsNullOrEmpty(content.Url))
      {
        String url = OJN.G(content);

        try
        {
          if (url.Contains(XVA.G(201796)))
          {
            url = url.Remove(url.LastIndexOf(XVA.G(88185))) + XVA.G(201817) + System.IO.Path.GetExtension(url);
          }
        }
        catch (Exception ex)
        {
          AndroidExtensions.Debug(ex);
        }

        holder.ImageView.ImageUrl = url;
      }
      else if (!string.IsNullOrEmpty(content.ImageId)) { holder.ImageView.ImageUrl = content.ImageId; }

      // ZP runs once the last position is bound, except when that position is 0, so a one-item
      // list never triggers it.
      if (position != 0 && this.adapter != null)
      {
        if (this.adapter.Count - 1 == position) 
        {
          this.ZP();
        }
      }
    }

    private sealed class ItemViewHolder : Java.Lang.Object
    {
      public DWImageView ImageView;
      public Guid ContentId;

      public ItemViewHolder(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
      {
      }

      public ItemViewHolder() : base()
      {
      }
    }

    protected void BA(String message)
    {
      HM.N(() =>
      {
        // The checks run when HM.N executes the callback, not when BA is called.
        if (!this.isClosed && !this.yg) { AndroidExtensions.NotDestroyed(this.emptyView, view => view.jkr(message, true)); }
      });
    }

    private void AttachHandlers()
    {
      // Detaching first keeps repeated OnShow calls from adding the click handler twice.
      DetachHandlers();

      this.gridView.ItemClick += this.OnItemClick;

      SO();
    }

    private void DetachHandlers()
    {
      AndroidExtensions.NotDisposed(this.gridView, grid => grid.ItemClick -= this.OnItemClick);

      VO();
    }

    protected void OO(Object sender, EventArgs e)
    {
      if (this.isClosed || this.yg) { return; }
      // The indicator appears only while no items are stored, so a grid that already has items
      // keeps showing them during an update.
      if (this.items == null 
          || this.items.Count == 0)
      {
        ShowActivityIndicator(null); }
    }

    protected void IO(Object sender, EventArgs e)
    {
      if (this.isClosed || this.yg) { return; }

      if (this.items == null || this.items.Count == 0) { ShowActivityIndicator(null); }

      // IO removes itself after its first run, so it reacts only to the first parsing start after
      // each SO; OO stays subscribed.
      base.OnDataSourceDidStartParsing -= this.IO;
    }

    protected void VO()
    {
      base.OnDataSourceDidStartParsing -= this.IO;
      base.OnDataSourceDidStartUpdating -= this.OO;
      base.OnDataTaskCompleted -= this.NO;
      base.OnDataSourceUpdateFailed -= this.AO;
    }

    protected void SO()
    {
      // Removing an unattached handler does nothing in C#, so unsubscribing first leaves one
      // subscription per handler however often SO runs.
      VO();

      base.OnDataSourceDidStartParsing += this.IO;
      base.OnDataSourceDidStartUpdating += this.OO;
      base.OnDataTaskCompleted += this.NO;
      base.OnDataSourceUpdateFailed += this.AO;
    }

    public override void ApplyTheme()
    {
      base.ApplyTheme();

      this.titleView.SetTextColor(ApplicationItem.Style.TitleColor);
      this.subtitleView.SetTextColor(ApplicationItem.Style.SubscriptColor);
      this.descriptionView.SetTextColor(ApplicationItem.Style.BodyColor);

      this.topDivider.SetBackgroundColor(ApplicationItem.Style.Colors[XVA.G(201822), XVA.G(124714)]);
      this.bottomDivider.SetBackgroundColor(ApplicationItem.Style.Colors[XVA.G(201822), XVA.G(124714)]);

      if (this.emptyView != null)
      {
        this.emptyView.G(ApplicationItem.Style, "");
        this.emptyView.SetTextColor(ApplicationItem.Style.BodyColor);
        this.emptyView.SetBackgroundColor(ApplicationItem.Style.Colors[XVA.G(124553)]);
      }
    }

    private View AttachEmptyView(GridView grid)
    {
      // Returns the assigned view so the method fits a delegate that needs a result.
      return grid.EmptyView = this.emptyView;
    }

    private void ShowStatusMessage()
    {
      this.BA(MMN.G[XVA.G(201851)]);
    }

    private void BindAdapter()
    {
      if (this.isClosed) { return; }

      // The first call creates the adapter with the stored list and both item callbacks. Later
      // calls hand the new list to the existing adapter instead, unless AndroidExtensions.G
      // reports true for it.
      if (this.adapter == null)
      {
        this.adapter = new ZVF<CMSListContent>(this.Context, 2130903141, this.items, this.CreateItemView, this.BindItemView);
        AndroidExtensions.NotDestroyed(this.gridView, grid => grid.Adapter = this.adapter);
      }
      else
      {
        if (!this.isClosed)
        {
          if (!AndroidExtensions.G(this.adapter)) { this.adapter.G = this.items; }
        }
      }
    }
  }

}
