/*
 * VPC holds a constructor and a parameters value as an immutable pair whose Equals and GetHashCode
 * both cover the two components, keeping the rule that equal pairs give equal hashes; ToString
 * frames them with IPC.D fragments.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
namespace A
{
    internal sealed class VPC<T0,C>
    {
        #region Instance Methods
        #line hidden
        [DebuggerHidden]
        public VPC( T0 D, C a )
        {
            constructor = D;
            parameters = a;
        }
        [DebuggerHidden]
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append( IPC.D(591149) );
            builder.Append( constructor );
            builder.Append( IPC.D(589762) );
            builder.Append( parameters );
            builder.Append( IPC.D(577990) );
            return builder.ToString();
        }
        [DebuggerHidden]
        public override bool Equals( object value )
        {
            // Any object that is not exactly a VPC with the same type arguments, including null,
            // fails the cast and makes Equals return false.
            VPC<T0,C> other = value as VPC<T0,C>;
            if( ( other != null ) && EqualityComparer<T0>.Default.Equals( constructor, other.constructor ) )
            {
                // When T0 or C is a reference type without its own Equals, this falls back to
                // reference identity.
                return EqualityComparer<C>.Default.Equals( parameters, other.parameters );
            }
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Hash = seed times the multiplier plus the first hash, then times the multiplier plus
            // the second.
            int hash = 838985494;
            hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode( constructor );
            hash = -1521134295 * hash + EqualityComparer<C>.Default.GetHashCode( parameters );
            return hash;
        }
        #line default
        #endregion
        #region Instance Properties
        #line hidden
        public T0 Constructor
        {
            get
            {
                return constructor;
            }
        }
        #line default
        #line hidden
        public C Parameters
        {
            get
            {
                return parameters;
            }
        }
        #line default
        #endregion
        #region Instance Fields
        #region Fields
        #line hidden
        readonly T0 constructor;
        #line default
        #line hidden
        readonly C parameters;
        #line default
        #endregion
        #endregion
    }
}
