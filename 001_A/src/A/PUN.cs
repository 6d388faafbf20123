/*
 * Base for list-style fragments that show grouped CMSListContent taken from an XVN data container.
 * Subclasses supply HPN, which YQN runs at construction, and VPN, which renders whenever
 * ActiveData is set or the container already holds data. OnShow chooses between rendering, waiting
 * for an update already in progress, or asking the container to update. YIN(XVN) swaps containers
 * and reloads from the new container's result. Containers survive instance-state saving through a
 * static dictionary keyed by MLN, which OnSaveInstanceState fills and OnCreate consumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using Android.OS;
using Pelvedor;

namespace A {
[global::Android.Runtime.Preserve (AllMembers = true)]
internal abstract class PUN : BW, BYL
  {
    /// <summary>
    /// Shared by all instances. An entry is removed once it is restored, so a saved container is
    /// handed back at most once.
    /// </summary>
    private static Dictionary<string, XVN> savedContainers;
    private Style style;
    private IEnumerable<IGrouping<string, CMSListContent>> activeData;
    private XVN dataContainer;
    private Action<CMSListContent> itemSelected;
    private Action pullToRefreshHandler;
    private Func<Task> createPullToRefreshTask;

    internal abstract Pelvedor.Environment.DataListView ZPN { get; }

    protected abstract void HPN();
    protected abstract void VPN();

    internal abstract void QJN();

    internal PUN()
    {
      YQN();
    }

    internal PUN(int Q, XVN N) {
      PEL.Q(OJK.N(251672), N);

      DataContainer = N;

      YQN();
    }

    /// <summary>
    /// Unlike the other constructors, this one does not run YQN.
    /// </summary>
    public PUN(IntPtr Q, JniHandleOwnership N) : base(Q, N) { }

    /// <summary>
    /// Keeps the given style, so AQN returns it instead of reading the container's style.
    /// </summary>
    internal PUN(XVN Q, Style N) : this(0, Q) {
      style = N;
    }

    /// <summary>
    /// YQN has already run through this(). YIN then sets the container and, if it differs from the
    /// current one, renders from that container's result.
    /// </summary>
    internal PUN(XVN Q) : this() {
      YIN(Q);
    }

    public override void OnCreate(global::Android.OS.Bundle savedInstanceState) {
      base.OnCreate(savedInstanceState);

      // Restores only on recreation, when a saved entry exists and MLN is set. The value from WG.Q
      // becomes the container, and the entry is then dropped.
      if (savedInstanceState != null) {
        if (savedContainers != null) {
          if (MLN != null) {
            DataContainer = WG.Q(savedContainers, MLN);

            savedContainers.Remove(MLN);
          }
        }
      }
    }

    public override void OnSaveInstanceState(global::Android.OS.Bundle outState) {
      if (savedContainers == null) {
        savedContainers = new Dictionary<string, XVN>();
      }

      // Overwrites any earlier entry saved under the same MLN.
      savedContainers[MLN] = DataContainer;

      base.OnSaveInstanceState(outState);
    }

    public override void OnShow() {
      base.OnShow();

      // Acts only when nothing has been shown yet.
      if (ActiveData == null) {
        if (DataContainer != null) {
          // While a UGN container is updating, this returns without rendering or starting another
          // update.
          if (DataContainer is UGN) {
            var updatingContainer = (DataContainer as UGN);
            if (updatingContainer.IsUpdating) {
              return;
            }
          }

          if (DataContainer.DataObject != null) {
            VPN();
            return;
          }

          if (DataContainer is UGN) {
            var updatingContainer = (DataContainer as UGN);
            if (updatingContainer.IsUpdating) {
              return;
            }
          }

          // Reached only when the container has no data and is not busy.
          DataContainer.Update(true);
        }
      }
    }

    protected IEnumerable<IGrouping<string, CMSListContent>> ActiveData { get => activeData; set => activeData = value; }

    internal virtual XVN DataContainer { get => dataContainer; set => dataContainer = value; }

    internal virtual Action<CMSListContent> ItemSelected { get => itemSelected; set => itemSelected = value; }

    internal virtual Action PullToRefreshHandler { get => pullToRefreshHandler; set => pullToRefreshHandler = value; }

    internal virtual Func<Task> CreatePullToRefreshTask { get => createPullToRefreshTask; set => createPullToRefreshTask = value; }

    internal string this[string Q] {
      get {
        // Without a container or its ApplicationItem, the getter logs through YK.U and returns an
        // empty string, and the setter drops the value. A missing setting also reads as empty.
        if (!UPN()) {
          YK.U(OJK.N(277157));
          return string.Empty;
        }
        return DataContainer.ApplicationItem[Q] ?? string.Empty;
      }
      set {
        if (!UPN()) {
          YK.U(OJK.N(277157));
          return;
        }
        DataContainer.ApplicationItem[Q] = value;
      }
    }

    internal Style AQN {
      get {
        // Cached lazily from ApplicationItem.OT. While that is unavailable, a new Style built from
        // a null GPL is returned on each call and is not cached.
        if (style == null) {
          if (DataContainer != null) {
            if (DataContainer.ApplicationItem != null) {
              style = DataContainer.ApplicationItem.OT;
            }
          }
        }
        return style ?? new Style((GPL)null);
      }
      set => style = value;
    }

    public void YIN(XVN Q)
    {
      PEL.Q(OJK.N(251672), Q);

      // Passing the current container again does nothing, so the list is not rebuilt.
      if (DataContainer != Q)
      {
        DataContainer = Q;
        YIN();
      }
    }

    protected virtual Pelvedor.DataModel.AMDataField GPN(LJL Q, List<CMSListContent> N)
    {
      // Each field's Name and DisplayName are compared against these values, ignoring case.
      var Pic_Urls = new string[] { OJK.N(61507), OJK.N(18023), OJK.N(61516), OJK.N(16336) };

      Func<Pelvedor.DataModel.AMDataField, bool> grpFilter = prop =>
      {
        var name = prop.Name.ToLower();
        var display = (prop.DisplayName ?? name).ToLower();

        var onNameMatch = Pic_Urls.Contains(name, StringComparer.OrdinalIgnoreCase)
                   || Pic_Urls.Contains(display, StringComparer.OrdinalIgnoreCase);

        if (!onNameMatch) return false;

        // When items are given, a matching field counts only if at least one item has a non-blank
        // value for it. When N is null, any name match wins.
        if (N != null)
          return N.Any(item => !string.IsNullOrWhiteSpace(BN.aeo(QWL.Y(item, prop))));
        else
          return true;
      };

      var matchedProp = Q.PL.FirstOrDefault(grpFilter);

      // Falls back to the first field whose DataTypeId equals MJ.MT.Q, using the same non-blank
      // rule when N is given. The result is null if no field matches.
      if (matchedProp == null)
        matchedProp = N != null
          ? Q.PL.FirstOrDefault(prop => prop.DataTypeId == MJ.MT.Q && N.Any(item => !string.IsNullOrWhiteSpace(BN.aeo(QWL.Y(item, prop)))))
          : Q.PL.FirstOrDefault(prop => prop.DataTypeId == MJ.MT.Q);

      return matchedProp;
    }

    protected virtual void YQN() {
      HPN();
    }

    internal void YIN(IEnumerable<IGrouping<string, CMSListContent>> Q = null) {
      // A null argument means reload from DataContainer.GetResult(), which needs a container to be
      // set.
      ActiveData = Q ?? DataContainer.GetResult();
      VPN();
    }

    internal virtual void EPN()
    { }

    protected virtual bool UPN() {
      // True only when both the container and its ApplicationItem exist. The indexer relies on
      // this check.
      if (DataContainer != null) {
        return DataContainer.ApplicationItem != null;
      }
      return false;
    }

    public virtual void ApplyTheme() {}
  }
}
