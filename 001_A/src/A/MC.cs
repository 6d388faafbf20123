/*
 * MPC is an immutable two-value pair with value equality and a text form, built like the other
 * pair types here but with its own hash seed; alongside it sit delegate, enum and interface
 * declarations with no bodies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
namespace A
{
    internal sealed class MPC<T0,C>
    {
        #region Instance Methods
        #line hidden
        [DebuggerHidden]
        public MPC( T0 D, C a )
        {
            first = D;
            videoValue = a;
        }
        [DebuggerHidden]
        public override string ToString()
        {
            // The text form places first and videoValue between fragments from IPC.D; a null
            // component appends nothing.
            StringBuilder builder = new StringBuilder();
            builder.Append( IPC.D(589367) );
            builder.Append( first );
            builder.Append( IPC.D(593279) );
            builder.Append( videoValue );
            builder.Append( IPC.D(577990) );
            return builder.ToString();
        }
        [DebuggerHidden]
        public override bool Equals( object value )
        {
            MPC<T0,C> other = value as MPC<T0,C>;
            // Equality is checked component by component: for example pairs (1, x) and (1, y) pass
            // the first test and then differ on the second, returning false.
            if( ( other != null ) && EqualityComparer<T0>.Default.Equals( first, other.first ) )
            {
                return EqualityComparer<C>.Default.Equals( videoValue, other.videoValue );
            }
            return false;
        }
        [DebuggerHidden]
        public override int GetHashCode()
        {
            int hash = -1482188473;
            hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode( first );
            hash = -1521134295 * hash + EqualityComparer<C>.Default.GetHashCode( videoValue );
            return hash;
        }
        #line default
        #endregion
        #region Instance Properties
        #line hidden
        public T0 e
        {
            get
            {
                return first;
            }
        }
        #line default
        #line hidden
        public C video
        {
            get
            {
                return videoValue;
            }
        }
        #line default
        #endregion
        #region Instance Fields
        #region Fields
        #line hidden
        readonly T0 first;
        #line default
        #line hidden
        readonly C videoValue;
        #line default
        #endregion
        #endregion
    }
    /// <summary>
    /// Like QNF, ANF takes input bytes and an STF request and returns a typed result; it also
    /// returns a compressed byte array through its out parameter, mirroring GMF's decompressed
    /// output.
    /// </summary>
    internal delegate C ANF<D,C>( byte[] input, STF<D> request, out byte[] compressed );
    internal enum AOL
    {
        D = 0, C = 1, Z = 2, G = 3
    }
    /// <summary>
    /// ATF turns one input of type D into a byte array.
    /// </summary>
    internal delegate byte[] ATF<D>( D input );
    [Pelvedor.Preserve(AllMembers=true)]
    internal interface BBF
    {
        #region Instance Methods
        void EP( Pelvedor.ApplicationItem D );
        void KP( FOL D );
        void RP();
        void SP();
        void JP( Pelvedor.Services.ShakeInfo D );
        void VP();
        void HP();
        #endregion
        #region Instance Properties
        bool Allowed{get;set;}
        List<Pelvedor.Services.ShakeInfo> MP{get;}
        #endregion
        #region Instance Events
        event Action XP;
        /// <summary>
        /// IP hands subscribers a sequence of ShakeInfo items, while OP hands them a single one.
        /// </summary>
        event Action<IEnumerable<Pelvedor.Services.ShakeInfo>> IP;
        event Action<Pelvedor.Services.ShakeInfo> OP;
        #endregion
    }
    internal interface BZC
    {
        #region Instance Methods
        string D();
        #endregion
        #region Instance Properties
        string Title{get;}
        string PlayerUrl{get;}
        string UploadDate{get;}
        string PreviewImageUrl{get;}
        string LargeImgUri{get;}
        string Description{get;}
        /// <summary>
        /// Duration is nullable, so callers must handle a missing value; the other counts are plain
        /// ints with no such marker.
        /// </summary>
        TimeSpan? Duration{get;}
        int Views{get;}
        int Likes{get;}
        int DisLikes{get;}
        #endregion
    }
}
