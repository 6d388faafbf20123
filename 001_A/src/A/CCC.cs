using System;
using System.Collections;
using System.Collections.Generic;
using Android.Views;
namespace A
{
    internal interface CFF
    {
        #region Instance Methods
        ViewGroup C( ViewGroup D = null, int C = -1 );
        ViewGroup Z( int D );
        ViewGroup G( int D );
        List<ViewGroup> R( int D );
        #endregion
        #region Instance Properties
        int D{get;}
        int CurrentIndex{get;set;}
        #endregion
    }
    internal interface CIL<D>
    {
        #region Instance Properties
        STF<D> CS{get;set;}
        #endregion
    }
    internal interface CPF
    {
        #region Instance Events
        event EventHandler<GPL> DP;
        #endregion
    }
    internal interface DFF
    {
        #region Instance Properties
        Com.NineOldAndroids.Animations.Animator ForwardIn{get;}
        Com.NineOldAndroids.Animations.Animator ForwardOut{get;}
        Com.NineOldAndroids.Animations.Animator BackwardIn{get;}
        Com.NineOldAndroids.Animations.Animator BackwardOut{get;}
        #endregion
    }
    [System.CodeDom.Compiler.GeneratedCode( "System.Web.Services", "4.0.30319.1" )]
    internal delegate void GEF( object sender, PEF e );
    internal enum EBL
    {
        D = 0, C = 1, Z = 2, G = 3, R = 4
    }
    internal delegate C DTF<D,C>( string filepath, STF<D> request );
    internal interface EFF:TY, Pelvedor.IAMNextPrevious
    {
        #region Instance Methods
        JAF SG( object D );
        #endregion
        #region Instance Properties
        System.Collections.IList KG{get;}
        object RG{get;}
        #endregion
        System.Collections.IList Pelvedor.IAMNextPrevious.CurrentCollection => this.KG;
        object Pelvedor.IAMNextPrevious.CurrentItem => this.RG;
        JAF Pelvedor.IAMNextPrevious.MakeSiblingApplicationItem(object newCurrentItem) => this.SG(newCurrentItem);
    }
    internal delegate void EYF( KYF sender, object exceptionObject, NTF request );
    internal interface FBF
    {
        #region Instance Methods
        void D( Pelvedor.CMSListContent D );
        void D( string D );
        void D( FOL D );
        void D( Pelvedor.CMSList D );
        void D( List<string> D );
        void D( List<FOL> D );
        void C( string D );
        #endregion
    }
    internal delegate void FQF( object exceptionObject, NTF request );
    internal delegate C FTF<D,C>( C fallback, STF<D> request );
    internal enum FZF
    {
        D = -1, C = 1, Z = 2, G = 3
    }
    internal delegate C GMF<D,C>( byte[] input, STF<D> request, out byte[] decompressed );
    [MDF(AllMembers=true)]
    internal interface HNL<D> where D:NNL
    {
        #region Instance Methods
        void OZ();
        #endregion
        #region Instance Properties
        List<D> GS{get;}
        #endregion
        #region Instance Events
        event BXL UR;
        event EXL VR;
        #endregion
    }
    internal interface JBL
    {
        #region Instance Methods
        void D();
        #endregion
    }
}
