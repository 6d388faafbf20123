/*
 * Shows a list of CMSListContent news entries, loading them from a data source when the widget
 * starts. Once wired, it can switch to a multi-column grid, sets a template view holder and picks
 * sort expressions from its own settings. Tapping an entry builds or reuses a detail child item
 * holding the whole list and the tapped entry's Id, then shows it. The static PrepareItem can
 * instead turn an item straight into a detail view when its data source holds exactly one entry.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace A
{
  [CN("News")]
  internal sealed class TNL:BaseList<CMSListContent,LinearLayout,DWViewHolder<CMSListContent>>
  {
    /// <summary>
    /// Created on the first tap and reused on later taps; CreateDetailItem rewrites its arguments
    /// each time.
    /// </summary>
    GPL detailItem;

    /// <summary>
    /// Fallback item template, used by CreateCell only when the template setting is empty.
    /// </summary>
    public string NU = OJK.N(69353);

    public TNL(IntPtr Q,JniHandleOwnership N)
      : base(Q,N)
    {
    }

    public TNL()
      : base(2130903118,2131493001,2130903093,2130903069,2131492999)
    {
    }

    internal override bool IsSharingEnabled => false;

    protected override void OnWidgetStart()
    {
      base.OnWidgetStart();
      // The resolver returns the fetched list unchanged, so entries arrive without filtering.
      ResolveDataSource<List<CMSListContent>,CMSListContent> N=new ResolveDataSource<List<CMSListContent>,CMSListContent>((List<CMSListContent> list) => list);
      // This is not awaited, so OnWidgetStart returns before loading finishes.
      AutoAssignDataSourceAsync<List<CMSListContent>>(N,false).ConfigureAwait(false);
    }

    protected override void ActivityDidWire()
    {
      // Math.Max keeps the count at least 1, so 0 or a negative value gives one column; 3 gives a
      // three-column grid.
      int columns=Math.Max(BN.aen(this[OJK.N(17402)]),1);
      if(columns>1)
      {
        bjm=2130903109;
        Init();
        GridView.SetNumColumns(columns);
      }
      base.ActivityDidWire();
      // These are set after base.ActivityDidWire, and ApplySorting runs last.
      viewHolderType=typeof(DWTemplateViewHolder);
      CellLayout=2130903170;
      ApplySorting();
    }

    protected override void CreateCell(DWViewHolder<CMSListContent> Q)
    {
      // Other holder types give null here, skip template setup, and still reach base.CreateCell.
      DWTemplateViewHolder AU=(Q as DWTemplateViewHolder);
      if(AU!=null)
      {
        // The widget's own template setting wins over NU.
        if(!string.IsNullOrEmpty(this[OJK.N(68059)]))
          AU.SetItemTemplate(this[OJK.N(68059)]);
        else
          AU.SetItemTemplate(NU);
      }
      base.CreateCell(Q);
    }

    protected override void DrawCell(int Q,DWViewHolder<CMSListContent> N,CMSListContent T)
    {
      base.DrawCell(Q,N,T);
      N.Update();
    }

    protected override void ItemClick(DWViewHolder<CMSListContent> Q)
    {
      base.ItemClick(Q);
      // The whole Data list is passed along with the tapped entry.
      OpenDetail(Q.DataObject,Data);
    }

    public static void PreInitializeWidget(GPL item)
    {
      item=PrepareItem(item);
    }

    void ApplySorting()
    {
      // This setting takes precedence: once it is non-empty the method returns, even if parsing
      // fails. Values other than 1 or 2 add no sort; 1 sorts by PublishDateTime descending, 2
      // ascending.
      if(!string.IsNullOrEmpty(this[OJK.N(68092)]))
      {
        int? sortOrder=BN.aep(this[OJK.N(68092)]);
        if(sortOrder.HasValue)
        {
          switch (sortOrder.Value)
          {
            case 1:
              this[OJK.N(68111)]=OJK.N(68132);
              AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Descending,(CMSListContent item) =>
            {
              return item.PublishDateTime;
            }));
              break;
            case 2:
              this[OJK.N(68111)]=OJK.N(68173);
              AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending,(CMSListContent item) =>
            {
              return item.PublishDateTime;
            }));
              break;
          }
        }
        return;
      }
      // Adds three keys in order: Order ascending, PublishDateTime descending, Name ascending.
      if(this[OJK.N(42799)]==OJK.N(3026))
      {
        this[OJK.N(68111)]=OJK.N(68212);
        AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending,(CMSListContent item) =>
      {
        return item.Order;
      })).AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Descending,(CMSListContent item) =>
      {
        return item.PublishDateTime;
      })).AddSortExpression(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending,(CMSListContent item) =>
      {
        return item.Name;
      }));
        return;
      }
      // Same 1/2 mapping as above, but it reads another setting and appends straight to
      // SortExpressions.
      if(this[OJK.N(42799)]==OJK.N(15786))
      {
        if(!string.IsNullOrEmpty(this[OJK.N(68295)]))
        {
          int? sortOrder=BN.aep(this[OJK.N(68295)]);
          if(sortOrder.HasValue)
          {
            switch (sortOrder.Value)
            {
              case 1:
                this[OJK.N(68111)]=OJK.N(68132);
                SortExpressions.Add(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Descending,(CMSListContent item) =>
              {
                return item.PublishDateTime;
              }));
                break;
              case 2:
                this[OJK.N(68111)]=OJK.N(68173);
                SortExpressions.Add(new SortExpression<CMSListContent>(Pelvedor.SortDirection.Ascending,(CMSListContent item) =>
              {
                return item.PublishDateTime;
              }));
                break;
            }
          }
        }
      }
    }

    void OpenDetail(CMSListContent Q,IList<CMSListContent> N)
    {
      // Both values are recorded before the detail item is built and shown.
      PEL.Q(OJK.N(68306),Q);
      PEL.Q(OJK.N(18612),N);
      detailItem=CreateDetailItem(ApplicationItem,detailItem,Q,N);
      ShowChild(detailItem,true);
    }

    static GPL CreateDetailItem(GPL Q,GPL N,CMSListContent T,IList<CMSListContent> J)
    {
      // The child is created only when none exists yet, so one detail item serves every tap.
      if(N==null)
        N=Q.CreateChild(Q.Caption,typeof(NEWSDetailController),Array.Empty<KeyValuePair<string,string>>());
      // Clears the previous list id before a new list is registered.
      if(N.Arguments.ContainsKey(OJK.N(44399)))
        N.Arguments[OJK.N(44399)]=null;
      // Each call builds and registers a new list under a fresh Guid, filled with every entry of
      // J.
      LJL I=new LJL(Q);
      I.AddRange(J);
      I.Id=Guid.NewGuid();
      UBL.MitaDex.QN.AddCmsList(I);
      // The key is derived from the list's Name and maps to the tapped entry's Id.
      string X=string.Format(OJK.N(44467),I.Name);
      N.Arguments[X]=T.Id;
      N.Arguments[OJK.N(44399)]=I.Id;
      // Set only when empty, so an existing value is kept.
      if(string.IsNullOrEmpty(N[OJK.N(67991)]))
        N[OJK.N(67991)]=OJK.N(68331);
      N[OJK.N(25037)]=GSL.Q(Q[OJK.N(45131)],Q[OJK.N(25037)]);
      return N;
    }

    static GPL PrepareItem(GPL Q)
    {
      // Tests the same setting value as the three-key sort branch in ApplySorting.
      if(Q[OJK.N(42799)]==OJK.N(3026))
      {
        BaseCMSDataSource I=new BaseCMSDataSource(Q,default(Guid?),true);
        if(I!=null)
        {
          IList<CMSListContent> X=(I.DataObject as IList<CMSListContent>);
          if(X!=null)
          {
            // With exactly one entry, Q itself becomes the detail view; zero or several entries
            // leave Q unchanged.
            if(X.Count==1)
            {
              CreateDetailItem(Q,Q,X[0],X);
              GPL AS=Q.SetSibling(true);
              Q.ControllerType=typeof(NEWSDetailController);
            }
          }
        }
      }
      return Q;
    }
  }
}
