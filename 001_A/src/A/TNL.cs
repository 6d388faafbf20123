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
  internal sealed class TNL:NW<CMSListContent,LinearLayout,RR<CMSListContent>>
  {
    GPL detailItem;

    public string NU = OJK.N(69353);

    public TNL(IntPtr Q,JniHandleOwnership N)
      : base(Q,N)
    {
    }

    public TNL()
      : base(2130903118,2131493001,2130903093,2130903069,2131492999)
    {
    }

    internal override bool GNN => false;

    protected override void ELN()
    {
      base.ELN();
      FCL<List<CMSListContent>,CMSListContent> N=new FCL<List<CMSListContent>,CMSListContent>((List<CMSListContent> list) => list);
      // This is not awaited, so ELN returns before loading finishes.
      FNN<List<CMSListContent>>(N,false).ConfigureAwait(false);
    }

    protected override void HVL()
    {
      // Values of zero, below zero or missing become 1, so only a count above 1 switches to the
      // grid layout and sets the column count.
      int columns=Math.Max(BN.aen(this[OJK.N(17402)]),1);
      if(columns>1)
      {
        rf=2130903109;
        XNN();
        ((NW<CMSListContent,LinearLayout,RR<CMSListContent>>)this).YIN.SetNumColumns(columns);
      }
      base.HVL();
      BM=typeof(SR);
      CellLayout=2130903170;
      ApplySorting();
    }

    protected override void LQN(RR<CMSListContent> Q)
    {
      SR AU=(Q as SR);
      if(AU!=null)
      {
        if(!string.IsNullOrEmpty(this[OJK.N(68059)]))
          AU.YIN(this[OJK.N(68059)]);
        else
          AU.YIN(NU);
      }
      base.LQN(Q);
    }

    protected override void QQN(int Q,RR<CMSListContent> N,CMSListContent T)
    {
      base.QQN(Q,N,T);
      N.QP();
    }

    protected override void VVL(RR<CMSListContent> Q)
    {
      base.VVL(Q);
      OpenDetail(Q.DataObject,((UR<CMSListContent>)this).YIN);
    }

    public static void PreInitializeWidget(GPL item)
    {
      item=PrepareItem(item);
    }

    void ApplySorting()
    {
      // When this setting is present, it alone decides the sort and the method returns. A value
      // that does not parse, or is neither 1 nor 2, adds no sort.
      if(!string.IsNullOrEmpty(this[OJK.N(68092)]))
      {
        int? sortOrder=BN.aep(this[OJK.N(68092)]);
        if(sortOrder.HasValue)
        {
          switch (sortOrder.Value)
          {
            case 1:
              this[OJK.N(68111)]=OJK.N(68132);
              ((XO<CMSListContent>)this).YIN(new IOL<CMSListContent>(JWL.N,(CMSListContent item) =>
            {
              return item.PublishDateTime;
            }));
              break;
            case 2:
              this[OJK.N(68111)]=OJK.N(68173);
              ((XO<CMSListContent>)this).YIN(new IOL<CMSListContent>(JWL.Q,(CMSListContent item) =>
            {
              return item.PublishDateTime;
            }));
              break;
          }
        }
        return;
      }
      // Manual order sorts by Order first, then PublishDateTime and Name break ties.
      if(this[OJK.N(42799)]==OJK.N(3026))
      {
        this[OJK.N(68111)]=OJK.N(68212);
        ((XO<CMSListContent>)this).YIN(new IOL<CMSListContent>(JWL.Q,(CMSListContent item) =>
      {
        return item.Order;
      })).YIN(new IOL<CMSListContent>(JWL.N,(CMSListContent item) =>
      {
        return item.PublishDateTime;
      })).YIN(new IOL<CMSListContent>(JWL.Q,(CMSListContent item) =>
      {
        return item.Name;
      }));
        return;
      }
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
                ((XO<CMSListContent>)this).YIN.Add(new IOL<CMSListContent>(JWL.N,(CMSListContent item) =>
              {
                return item.PublishDateTime;
              }));
                break;
              case 2:
                this[OJK.N(68111)]=OJK.N(68173);
                ((XO<CMSListContent>)this).YIN.Add(new IOL<CMSListContent>(JWL.Q,(CMSListContent item) =>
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
      PEL.Q(OJK.N(68306),Q);
      PEL.Q(OJK.N(18612),N);
      // The detail item is built on the first tap and reused on later taps, with its arguments
      // rewritten each time.
      detailItem=CreateDetailItem(ApplicationItem,detailItem,Q,N);
      TKN(detailItem,true);
    }

    static GPL CreateDetailItem(GPL Q,GPL N,CMSListContent T,IList<CMSListContent> J)
    {
      if(N==null)
        N=Q.BT(Q.Caption,typeof(FNL),Array.Empty<KeyValuePair<string,string>>());
      if(N.Arguments.ContainsKey(OJK.N(44399)))
        N.Arguments[OJK.N(44399)]=null;
      // Every open makes a new list with a fresh Guid, so each open gets its own copy of the
      // current articles.
      LJL I=new LJL(Q);
      I.AddRange(J);
      I.Id=Guid.NewGuid();
      UBL.MitaDex.QN.OT(I);
      string X=string.Format(OJK.N(44467),I.Name);
      // The key is built from the list's Name and holds the tapped article's id.
      N.Arguments[X]=T.Id;
      N.Arguments[OJK.N(44399)]=I.Id;
      // A configured value is kept, and the default is used only when it is empty.
      if(string.IsNullOrEmpty(N[OJK.N(67991)]))
        N[OJK.N(67991)]=OJK.N(68331);
      N[OJK.N(25037)]=GSL.Q(Q[OJK.N(45131)],Q[OJK.N(25037)]);
      return N;
    }

    static GPL PrepareItem(GPL Q)
    {
      if(Q[OJK.N(42799)]==OJK.N(3026))
      {
        QCL I=new QCL(Q,default(Guid?),true);
        if(I!=null)
        {
          IList<CMSListContent> X=(I.DataObject as IList<CMSListContent>);
          if(X!=null)
          {
            // Only a list with exactly one article is made into a detail item up front, using the
            // same controller type as the detail screen.
            if(X.Count==1)
            {
              CreateDetailItem(Q,Q,X[0],X);
              GPL AS=VZ.Q(Q,true);
              Q.ControllerType=typeof(FNL);
            }
          }
        }
      }
      return Q;
    }
  }
}
