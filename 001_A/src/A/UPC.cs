/*
 * UPC is an immutable pair exposed as ConstructorInfo and ParameterTypes, with equality and
 * hashing over both components and a text form built from IPC.D fragments.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
namespace A
{
    internal sealed class UPC<T0,C>
    {
        #region Instance Methods
        #line hidden
        [DebuggerHidden]
        public UPC( T0 D, C a )
        {
            // Both fields are readonly and set only here, so the hash code cannot change after
            // construction, which keeps a UPC usable as a dictionary key provided its components
            // do not mutate.
            constructorInfo = D;
            parameterTypes = a;
        }
        [DebuggerHidden]
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append( IPC.D(591069) );
            builder.Append( constructorInfo );
            builder.Append( IPC.D(591110) );
            builder.Append( parameterTypes );
            builder.Append( IPC.D(577990) );
            return builder.ToString();
        }
        [DebuggerHidden]
        public override bool Equals( object value )
        {
            UPC<T0,C> other = value as UPC<T0,C>;
            // Component one is compared first and short-circuits; component two is compared only
            // when the first matches.
            if( ( other != null ) && EqualityComparer<T0>.Default.Equals( constructorInfo, other.constructorInfo ) )
            {
                return EqualityComparer<C>.Default.Equals( parameterTypes, other.parameterTypes );
            }
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Null components contribute 0 through the default comparer, so a pair of two nulls
            // still hashes without throwing.
            int hash = -1265929243;
            hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode( constructorInfo );
            hash = -1521134295 * hash + EqualityComparer<C>.Default.GetHashCode( parameterTypes );
            return hash;
        }
        #line default
        #endregion
        #region Instance Properties
        #line hidden
        public T0 ConstructorInfo
        {
            get
            {
                return constructorInfo;
            }
        }
        #line default
        #line hidden
        public C ParameterTypes
        {
            get
            {
                return parameterTypes;
            }
        }
        #line default
        #endregion
        #region Instance Fields
        #region Fields
        #line hidden
        readonly T0 constructorInfo;
        #line default
        #line hidden
        readonly C parameterTypes;
        #line default
        #endregion
        #endregion
    }
}
