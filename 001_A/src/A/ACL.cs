/*
 * Two bindings built on RCL. SCL turns the values that gbs and gbt yield for an object into
 * numbers and, only when both convert, hands them with a value derived from gbu to the II view.
 * VCL passes Z and the value of gbs to a stored callback, with the flag false from D and true from
 * C.
 */
using System;
namespace A
{
    internal sealed partial class SCL : RCL
    {
        #region Instance Methods
        #line hidden
        public SCL( Pelvedor.Scripting.ControlProxy D, SPL C, SPL Z, SPL G ):
            base( D, C )
        {
            gbt = Z;
            gbu = G;
        }
        public override void C( object D )
        {
        }
        public override void D( object D )
        {
            II a = Z.View as II;
            if( a != null )
            {
                double? b = ALL.jvw( gbs.D(D) );
                double? c = ALL.jvw( gbt.D(D) );
                // If either value fails to convert, nothing is passed to the view.
                if( b.HasValue && c.HasValue )
                {
                    a.US( b.Value, c.Value, TEL.D( ALL.jvq( gbu.D(D) ), string.Empty ), string.Empty, true );
                }
            }
        }
        #line default
        #endregion
    }
    internal sealed partial class VCL : RCL
    {
        #region Instance Methods
        #line hidden
        public VCL( Pelvedor.Scripting.ControlProxy D, SPL C, Action<Pelvedor.Scripting.ControlProxy,object,bool> Z ):
            base( D, C )
        {
            KTL.D( Z );
            gbw = Z;
        }
        public override void D( object D )
        {
            gbw( Z, gbs.D( D ), false );
        }
        public override void C( object D )
        {
            gbw( Z, gbs.D( D ), true );
        }
        #line default
        #endregion
    }
}
