/*
 * HPC is an immutable pair with value equality: two instances are equal only when both components
 * are equal under their default comparers, and the hash code mixes both so equal pairs hash alike.
 * ToString wraps the two components in text fragments looked up through IPC.D.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
namespace A
{
    internal sealed class HPC<T0,C>
    {
        #region Instance Methods
        #line hidden
        [DebuggerHidden]
        public HPC( T0 D, C a )
        {
            index = D;
            plainPath = a;
        }
        [DebuggerHidden]
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append( IPC.D(591467) );
            builder.Append( index );
            builder.Append( IPC.D(591488) );
            builder.Append( plainPath );
            builder.Append( IPC.D(577990) );
            return builder.ToString();
        }
        [DebuggerHidden]
        public override bool Equals( object value )
        {
            // The as-cast yields null for any other type, including HPC with different type
            // arguments, so those compare unequal; null components compare equal to each other.
            HPC<T0,C> other = value as HPC<T0,C>;
            if( ( other != null ) && EqualityComparer<T0>.Default.Equals( index, other.index ) )
            {
                return EqualityComparer<C>.Default.Equals( plainPath, other.plainPath );
            }
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode()
        {
            int hash = 548938107;
            // Multiplying by a constant before adding makes the hash depend on component order;
            // the arithmetic relies on the default unchecked context, where it wraps rather than
            // throws.
            hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode( index );
            hash = -1521134295 * hash + EqualityComparer<C>.Default.GetHashCode( plainPath );
            return hash;
        }
        #line default
        #endregion
        #region Instance Properties
        #line hidden
        public T0 Index
        {
            get
            {
                return index;
            }
        }
        #line default
        #line hidden
        public C PlainPath
        {
            get
            {
                return plainPath;
            }
        }
        #line default
        #endregion
        #region Instance Fields
        #region Fields
        #line hidden
        readonly T0 index;
        #line default
        #line hidden
        readonly C plainPath;
        #line default
        #endregion
        #endregion
    }
}
