/*
 * Declares service, audio, request and settings contracts with no implementations, plus enums and
 * delegates. RGL exposes a JQF client, KTF passes an RTF completion handler that receives a
 * result, output bytes and an exception, and STF describes a request that can chain another STF
 * through ContinueWith and is the request parameter of QNF, ANF, GMF, DTF and FTF.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Android.Views;
namespace A
{
    internal interface JQF
    {
        #region Instance Methods
        void D( string D );
        DataSet C( string D, string C, string Z );
        DataSet C( Guid D, string C );
        DataSet Z( Guid D, ulong C, bool Z );
        DataSet G( ulong D );
        DataSet R( string D );
        DataSet J( string D, ulong C );
        DataSet U( string D, ulong C );
        #endregion
        #region Instance Events
        /// <summary>
        /// JQF reports progress through two events of different delegate types, so listeners must
        /// subscribe to each separately.
        /// </summary>
        event TransferProgressDelegate V;
        event Pelvedor.ProgressCallback H;
        #endregion
    }
    internal enum JXL
    {
        D = 0, C = 1, Z = 2
    }
    /// <summary>
    /// KPF extends Pelvedor.IAudioSource and also exposes another IAudioSource through SF, so an
    /// implementation can both be a source and refer to one.
    /// </summary>
    internal interface KPF : Pelvedor.IAudioSource
    {
        #region Instance Methods
        void X( Pelvedor.DWTrack D, RWL C );
        void NF();
        void TF();
        void QF();
        void WF();
        void AF();
        #endregion
        #region Instance Properties
        /// <summary>
        /// RF has the same RWL type that X takes as its second argument.
        /// </summary>
        RWL RF{get;set;}
        Pelvedor.IAudioSource SF{get;}
        Pelvedor.DWTrack DF{get;}
        Pelvedor.DWTrack FF{get;}
        string JF{get;}
        string UF{get;}
        bool VF{get;}
        bool HF{get;}
        bool MF{get;}
        bool XF{get;}
        bool IF{get;}
        string OF{get;}
        #endregion
        #region Instance Events
        /// <summary>
        /// Raised with the current audio source arguments from Pelvedor.Services.
        /// </summary>
        event EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> YF;
        #endregion
    }
    internal delegate void KTF<D>( RTF<D> completedHandler );
    internal delegate string KWF( object fieldValue );
    internal delegate void LQF( object exceptionObject );
    internal enum LZF
    {
        /// <summary>
        /// LZF has no member for 0, so default(LZF) is not one of its named values.
        /// </summary>
        D = -1, C = 1
    }
    internal interface NHL
    {
        #region Instance Methods
        bool D( string D );
        void C( string D, Exception C );
        void Z( Assembly D );
        void G( Type D );
        #endregion
        #region Instance Properties
        string Name{get;}
        Type CommandMethodAttributeType{get;}
        #endregion
    }
    internal interface NTF
    {
        #region Instance Properties
        string OutputPath{get;}
        string Url{get;set;}
        #endregion
    }
    internal delegate C QNF<D,C>( byte[] input, STF<D> request );
    internal enum RBL
    {
        /// <summary>
        /// RBL values are explicit and not contiguous; default(RBL) is 0, which no member names, so
        /// a number cast to RBL can be checked with Enum.IsDefined when an unnamed value matters.
        /// </summary>
        D = 1, C = 3, Z = 5, G = 6, R = 13, J = 15, U = 16, V = 17, H = 18
    }
    internal interface RGL
    {
        #region Instance Methods
        void D();
        /// <summary>
        /// Both trailing parameters are optional, so C can be called with just the string.
        /// </summary>
        List<string> C( string D, Pelvedor.ProgressCallback C = null, bool Z = false );
        int Z( DataSet D, Pelvedor.ApplicationInfo C );
        int G( DataSet D, DataSet C );
        void R( Pelvedor.ApplicationInfo D, out Pelvedor.ApplicationInfo C );
        #endregion
        #region Instance Properties
        JQF Client{get;set;}
        #endregion
    }
    internal interface RPL
    {
        #region Instance Methods
        void D( Pelvedor.Style D );
        #endregion
    }
    internal enum RWL
    {
        D = 0, C = 1, Z = 2
    }
    /// <summary>
    /// RTF gives the handler the typed result, the output bytes and an Exception in one call.
    /// </summary>
    internal delegate void RTF<D>( D result, byte[] output, Exception ex );
    internal interface RYF<D>
    {
        #region Instance Methods
        void RR( D p0 );
        #endregion
    }
    internal enum SFF
    {
        /// <summary>
        /// SFF starts at 1, leaving default(SFF) unnamed.
        /// </summary>
        D = 1, C = 2, Z = 3
    }
    /// <summary>
    /// SHL maps one data object to an IList of C.
    /// </summary>
    internal delegate System.Collections.Generic.IList<C> SHL<D,C>( D dataObject );
    internal interface STF<T0>
    {
        #region Instance Methods
        void Z();
        void G( Exception D );
        bool R( string D, bool C );
        /// <summary>
        /// J takes a string and a value of its own type parameter D and returns a D.
        /// </summary>
        D J<D>( string p0, D C );
        #endregion
        #region Instance Properties
        T0 ID{get;set;}
        object Result{get;set;}
        string URL{get;set;}
        string OutputPath{get;set;}
        string FallBackOutputPath{get;set;}
        bool SaveEncrypted{get;set;}
        string EncryptionToken{get;set;}
        /// <summary>
        /// ContinueWith holds another STF of the same T0, so requests can form a chain.
        /// </summary>
        STF<T0> ContinueWith{get;set;}
        Dictionary<string,object> Arguments{get;set;}
        System.Net.WebHeaderCollection WebHeaderCollection{get;set;}
        #endregion
    }
    internal interface TIL<T0>
    {
        #region Instance Methods
        T0 D( T0 D );
        T0 C( T0 D );
        void J();
        #endregion
        #region Instance Properties
        /// <summary>
        /// Z is read-write of type T0, while G and R are read-only ints.
        /// </summary>
        T0 Z{get;set;}
        int G{get;}
        int R{get;}
        #endregion
    }
    internal enum UDL
    {
        /// <summary>
        /// UDL is the one enum here with descriptive member names; values run 0 to 4 with Header as
        /// the default.
        /// </summary>
        Header = 0, Query = 1, Template = 2, Body = 3, Local = 4
    }
    internal interface VEF
    {
        #region Instance Properties
        bool NP{get;}
        bool TP{get;set;}
        #endregion
    }
    internal interface VQF
    {
        #region Instance Methods
        void D( string D );
        bool C( Guid D, DataSet C );
        void Z( Guid D, DataSet C );
        void G( Guid D, DataSet C );
        /// <summary>
        /// R takes three Guids and a DataTable and returns a DataSet.
        /// </summary>
        DataSet R( Guid D, Guid C, Guid Z, DataTable G );
        void V( decimal D, decimal C );
        DataSet H();
        DataSet X();
        DataSet I( Guid D );
        DataSet O( Guid D );
        void Y( double D, double C );
        DataSet NotificationGetCategories();
        DataSet N();
        DataSet T( DataTable D );
        DataSet Q( ulong D );
        DataSet W();
        /// <summary>
        /// The two DF overloads differ only in taking five or seven arguments after the Guid, two
        /// extra strings in the longer form.
        /// </summary>
        DataSet DF( Guid D, string C, string Z, string G, string R );
        DataSet DF( Guid D, string C, string Z, string G, string R, string J, string U );
        DataSet FF( Guid D, string C, string Z );
        DataSet LF( Guid D );
        DataSet CF( Guid D, string C, Guid Z );
        DataSet ZF( Guid D, string C, string Z, string G );
        DataSet GF( Guid D, string C );
        DataSet PF( Guid D, string C, string Z, string G );
        DataSet BF( string D, Guid C );
        DataSet GetRegisteredUsers( Guid applicationId );
        DataSet GetUserInfo( Guid? customerId, Guid? customerAccountId );
        DataSet GetUserAccountInfo( Guid applicationId, Guid applicationUserId );
        DataSet UpdateAuthorizationLevel( Guid targetApplicationUserId, int authorizationLevel );
        DataSet UpdateAccount( Guid customerApplicationUserId, int value );
        /// <summary>
        /// CreateCampaign takes nullable validFrom and validUntill, so either can be passed as
        /// null.
        /// </summary>
        DataSet CreateCampaign( Guid applicationItemId, string name, Guid imageId, int campagneType, string campagneValue, string condition, DateTimeOffset? validFrom, DateTimeOffset? validUntill, int usageType, int usageCount );
        DataSet GetCampaigns( Guid applicationItemId, ulong modified );
        DataSet RedeemCampaign( Guid loyaltyCardApplicationItemId, Guid campaignId, Guid customerApplicationUserId );
        DataSet GetAccountHistory( Guid customerApplicationUserId );
        DataSet EF( Guid D, string C, int Z );
        DataSet GetChats( Guid applicationId, Guid? applicationItemId, string userIdentifier, ulong modified );
        DataSet GetChatMessages( Guid applicationId, Guid? applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count );
        DataSet SendChatMessage( Guid applicationId, Guid? applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message );
        /// <summary>
        /// SendPushMessage has two overloads; the longer one adds a target user Guid, and both take
        /// a nullable send date.
        /// </summary>
        DataSet SendPushMessage( Guid applicationId, string message, DateTimeOffset? sendDate );
        DataSet SendPushMessage( Guid applicationId, Guid targetApplicationUserId, string message, DateTimeOffset? sendDate );
        DataSet GetPushMessages( Guid applicationId, Guid applicationUserId, ulong modified );
        DataSet DeletePushMessage( Guid applicationId, Guid pushMessageId );
        DataSet KF( Guid D );
        #endregion
        #region Instance Events
        event TransferProgressDelegate J;
        event Pelvedor.ProgressCallback U;
        #endregion
    }
    internal enum VWL
    {
        D = 0, C = 1, Z = 2
    }
    internal interface WBF
    {
        #region Instance Methods
        void D();
        void C( string D, string C );
        string Z( string D );
        string Z( string D, string C );
        /// <summary>
        /// J returns two ints through out parameters instead of a return value.
        /// </summary>
        void J( out int D, out int C );
        #endregion
        #region Instance Properties
        string DeviceID{get;}
        string G{get;}
        string R{get;}
        #endregion
    }
    /// <summary>
    /// WNF converts an object input into D.
    /// </summary>
    internal delegate D WNF<D>( object input );
    internal interface XCL
    {
        #region Instance Methods
        void DoUnwireEvents();
        #endregion
    }
    internal interface ZBF
    {
        #region Instance Methods
        void D( string D, string C );
        void D( string D, string C, VWL Z );
        void D( string D, string C, int Z );
        void D( string D, string C, VWL Z, int G );
        /// <summary>
        /// This overload takes an Action&lt;int&gt; and a params array, so any number of trailing
        /// strings, including none, can follow the callback.
        /// </summary>
        void D( string D, string C, System.Action<int> Z, params string[] G );
        #endregion
    }
    internal interface ZPF
    {
        #region Instance Methods
        /// <summary>
        /// FP has three overloads: a View with layout parameters, a View alone, or an int.
        /// </summary>
        void FP( View D, ViewGroup.LayoutParams C );
        void FP( View D );
        void FP( int D );
        Pelvedor.SlidingMenu LP();
        void CP();
        void ZP();
        void GP();
        void PP();
        void BP( bool D );
        #endregion
    }
}
