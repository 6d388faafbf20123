/*
 * Shows loaded CMSListContent items as swipeable pages with a page indicator. Initialize
 * subscribes to three load events and finds the views; OnDestroyView unsubscribes. Loading shows
 * an activity indicator only while there are no items yet, and load completion hides it and calls
 * IQN. SQN stores the loaded list, and IQN binds it once the view exists. BindItems creates the
 * adapter, picks the start page and wires page changes on its first run, and only refreshes the
 * adapter on later runs. OnShow saves two BX flags and OnHide restores them. Reaching the last
 * page calls NTN on qv when qv is an MCL whose LTN is true.
 */
using TORDATIA;
using A;
namespace Pelvedor.Droid {
  using global::Android.Content;
  using global::Android.OS;
  using global::Android.Runtime;
  using global::Android.Support.V4.App;
  using global::Android.Support.V4.View;
  using global::Android.Views;
  using Pelvedor;
  using Pelvedor.Controls;
  using Pelvedor.Controls.ActionBar;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Threading.Tasks;
  using Pelvedor.Droid.Support;
  using Pelvedor.Droid;

  internal sealed class ONL :  XO<CMSListContent> {
    /// <summary>
    /// The index of the page currently shown. OnPageSelected and BindItems set it, and FKN reads
    /// it.
    /// </summary>
    private int currentIndex = 0;
    private CustomViewPager viewPager;
    private TQK pageIndicator;
    private List<CMSListContent> items;
    /// <summary>
    /// These hold the BX values saved in OnShow. OnHide writes both back, and a change to
    /// non-landscape orientation restores the close-button flag.
    /// </summary>
    private bool restoreBackPressed;
    private bool restoreCloseButton;

    public ONL(IntPtr ip, JniHandleOwnership jho): base(ip, jho) {}

    public ONL():  base(2130903151, 2131493001) {}

    protected override void Initialize() {
       base.Initialize();
      SubscribeLoadEvents();
      this.viewPager = FindView<CustomViewPager>(2131493161);
      this.viewPager.EnableSwipe = true;
      this.pageIndicator = FindView<Pelvedor.Controls.CirclePageIndicator>(2131493162);
    }

    protected  override void ActivityDidWire() {
       base.ActivityDidWire();
       VZ.ajp(ApplicationItem, true);
    }

    /// <summary>
    /// Items may arrive before the view exists. In that case they are bound here; otherwise
    /// OnLoaded binds them later.
    /// </summary>
    public override void OnViewCreated(global::Android.Views.View view, global::Android.OS.Bundle savedInstanceState) {
      base.OnViewCreated(view, savedInstanceState);
      if (items != null) {
        IQN();
      }
    }

    public override void OnStart() {
       // The task FNN returns is not awaited, so base.OnStart runs without waiting for it.
       FNN<object>(null, false).ConfigureAwait(false);

      base.OnStart();
    }

    public override void OnShow() {
      base.OnShow();
      AMActionBar ab = AMActionBar;
      if (ab != null) {
        AMActionBar abc = ab.SetTitle(TZL.Q(ApplicationItem));
      }

      // Saves the flags before overriding them so that OnHide can put back the earlier values.
      restoreBackPressed = BX.f_;
      restoreCloseButton = BX.e_;
      BX.f_ = true;
      SNN();
    }

    public override void OnHide() {
      base.OnHide();
      BX.f_ = restoreBackPressed;
      BX.e_ = this.restoreCloseButton;

      BNN();
    }

    public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig) {
      base.OnConfigurationChanged(newConfig);

      // Only Landscape is handled specially. Every other orientation takes the default branch,
      // which restores BX.e_ from the value saved in OnShow.
      switch (newConfig.Orientation) {
        case global::Android.Content.Res.Orientation.Landscape:
          BX.e_ = true;
          WG.Q<BCN>(base.Activity,(Action<BCN>) ((BCN bm) => bm.CIN()));
          ((MAK<WCN>)this).YIN.D(0);
          break;

        default:
          BX.e_ = restoreCloseButton;
          WG.Q<BCN>(base.Activity,(Action<BCN>) ((BCN bm) => bm.BIN()));
          ((MAK<WCN>)this).YIN.D(ApplicationItem.OT.C);
          break;
      }
    }

    /// <summary>
    /// Passed to the YLK adapter in BindItems. It builds an NQK from the item that NDL.J returns
    /// for the position.
    /// </summary>
    global::Android.Support.V4.App.Fragment CreateFragment(int position, IList<CMSListContent> contents) {
      return new NQK(NDL.J<CMSListContent>(contents, position)) as global::Android.Support.V4.App.Fragment;
    }

    /// <summary>
    /// Called by the DLK listener and directly by BindItems for the starting page. With 5 items,
    /// selecting position 4 runs the load-more check.
    /// </summary>
    private void OnPageSelected(int position) {
      currentIndex = position;

      // last item, start loading new content
      if (position + 1 == items.Count()) {
        MCL x = qv as MCL;
        if (qv is MCL) {
          if (x.LTN) {
            x.NTN();
          }
        }
      }

      AMActionBar ab = AMActionBar;
    }

    /// <summary>
    /// Replaces any previous list with a copy of the loaded items. Binding happens later, through
    /// IQN.
    /// </summary>
    protected override void SQN(ICollection<CMSListContent> loaded) {
      base.SQN(loaded);
      items = loaded.ToList<CMSListContent>();
    }

    /// <summary>
    /// Returns without binding until the view is available and items have been set.
    /// </summary>
    internal void IQN() {
      if (!IsViewAvailable) {
        return;
      }

      lock (BD) {
        if (items == null) {
          return;
        }

        BX.IL(new Action(BindItems));
        // BindItems runs both through BX.IL and directly. A repeat run is tolerated because, once
        // the adapter exists, BindItems only passes the list to UL.
        BindItems();
      }
    }

    public override void OnDestroyView() {
      // Unsubscribing before the pager is destroyed stops OnLoaded from binding into a destroyed
      // pager.
      UnsubscribeLoadEvents();

      if (qv != null) {
        qv = null;
      }
      this.viewPager.Destroy();

      base.OnDestroyView();
    }

    /// <summary>
    /// Builds two image-cache URLs for the current item from its Url, or from ImageId when Url is
    /// empty: one at Mobile size and one at Raw size. It then starts the activity built by FYN.J.
    /// If there is no item, nothing starts.
    /// </summary>
    internal override void FKN() {
      base.FKN();

      CMSListContent obj = NDL.J<CMSListContent>(items, this.currentIndex);
      if (obj == null) {
        return;
      }

      string url = JM.EN.ImageCache.WL(string.IsNullOrEmpty(obj.Url) ? obj.ImageId : obj.Url, ImageRequestSize.Mobile);
      string urlForShare =  JM.EN.ImageCache.WL(string.IsNullOrEmpty(obj.Url) ? obj.ImageId : obj.Url, ImageRequestSize.Raw);
      StartActivity(FYN.J(AK.J[OJK.N(71727)], AK.J[OJK.N(71774)], urlForShare, url));
    }

    /// <summary>
    /// The indicator is hidden before binding, so it is gone even when IQN returns early.
    /// </summary>
    protected void OnLoaded(object sender, System.EventArgs e) {
      this.HideActivityIndicator();
      this.IQN();
    }

    protected void OnLoading(object sender, System.EventArgs e) {
      lock (BD) {
        if (items == null || items.Count() == 0) {
          ShowActivityIndicator(null);
        }
      }
    }

    /// <summary>
    /// The handler removes itself, so it reacts only to the first time ED is raised.
    /// </summary>
    protected void OnFirstLoading(object sender, System.EventArgs e) {
      lock (BD) {
        if (items == null || items.Count() == 0) {
          ShowActivityIndicator(null);
        }
      }

      this.ED -= new EventHandler<System.EventArgs>(OnFirstLoading);
    }

    protected void UnsubscribeLoadEvents() {
      this.ED -= new EventHandler<System.EventArgs>(OnFirstLoading);
      this.UD -= new EventHandler<System.EventArgs>(OnLoading);
      this.ZD -= new EventHandler<System.EventArgs>(OnLoaded);
    }

    protected void SubscribeLoadEvents() {
      // check if we are already loading
      this.ED += new EventHandler<System.EventArgs>(OnFirstLoading);
      this.UD += new EventHandler<System.EventArgs>(OnLoading);
      this.ZD += new EventHandler<System.EventArgs>(OnLoaded);

    }

    /// <summary>
    /// Runs under GB. Only the first run creates the adapter and chooses the starting page.
    /// </summary>
    void BindItems() {
      lock (GB) {
        if (viewPager.Adapter == null) {
          viewPager.Adapter = new YLK<CMSListContent>(
            base.ChildFragmentManager,
            items,
            CreateFragment,
            null);

          this.pageIndicator.SetViewPager(viewPager);

          this.pageIndicator.SetOnPageChangeListener(new DLK(((OO)this).Context, OnPageSelected));

          CMSListContent selected = null;

          // Matching on the external id ignores case, and items with an empty ExternalDataSourceID
          // never match.
          var externalId = CSL.Q<string>(ApplicationItem, OJK.N(71457), string.Empty);

          if (!string.IsNullOrEmpty(externalId)) {
            selected = items.FirstOrDefault<CMSListContent>(content => string.IsNullOrEmpty(content.ExternalDataSourceID) ? false : content.ExternalDataSourceID.Equals(externalId, StringComparison.OrdinalIgnoreCase));
          }

          // When no external id matches, this falls back to comparing ApplicationItem.DataObject
          // with each item's Id.
          if (selected == null) {
            // backwards compatibility
            if (ApplicationItem.DataObject != null) {
              selected = items.FirstOrDefault<CMSListContent>(MatchesDataObject);
            }

          }

          // Falls back to page 0 when nothing matches; a match at index 3 opens page 3.
          this.currentIndex = selected == null ? 0 : items.IndexOf(selected);

          // When the list is empty, 0 is not less than 0, so no page is selected.
          if (this.currentIndex < items.Count) {
            OnPageSelected(this.currentIndex);
            pageIndicator.SetCurrentItem(this.currentIndex);
          }
        } else {
          (viewPager.Adapter as YLK<CMSListContent>).UL(items);
        }
      }
    }

    /// <summary>
    /// Compares both values as strings, ignoring case, so an Id of 42 matches a DataObject whose
    /// ToString is "42".
    /// </summary>
    bool MatchesDataObject(CMSListContent content) {
      return content.Id.ToString().Equals(ApplicationItem.DataObject.ToString(), StringComparison.OrdinalIgnoreCase);
    }
  }

}
