/*
 * Declares internal interfaces and delegate types for other code in namespace A to implement or
 * pass around. None of them has a body, so all behaviour lives in implementers and callers.
 * Several delegates take an input (object, byte[] or file path) together with an SIB<TRequest>
 * request and return a TResult. Two callback shapes report success and failure through one call:
 * BRB's Action<TResult, Exception>, and KIB's result, output bytes and exception. JRB and VRB
 * share a layout: a string setter U, a TransferProgressDelegate event, a Pelvedor.ProgressCallback
 * event and many calls that return a DataSet.
 */
using System;
using System.Data;
namespace A
{
    internal interface AHU<TRequest>
    {
        SIB<TRequest> TZ { get; set; }
    }
    /// <summary>
    /// The caller supplies a value of the result type as well as the request, so an implementation
    /// has a ready TResult it can return unchanged.
    /// </summary>
    internal delegate TResult AIB<TRequest, TResult>(TResult fallback, SIB<TRequest> request);
    internal static class BEG
    {
        /// <summary>
        /// Being const, the string is copied into each use site at compile time, so changing it
        /// needs every referencing assembly rebuilt.
        /// </summary>
        internal const string inc = "__url";
    }
    internal delegate TResult BIB<TResult>(object input);
    /// <summary>
    /// The completion callback receives the result and the exception in one call, so a handler
    /// checks the exception argument to tell the two outcomes apart.
    /// </summary>
    internal delegate void BRB<TResult>(global::System.Action<TResult, global::System.Exception> onCompleted);
    internal delegate void DXB(YXB sender);
    internal delegate TResult EIB<TRequest, TResult>(byte[] input, SIB<TRequest> request);
    internal delegate TResult GIB<TRequest, TResult>(string filepath, SIB<TRequest> request);
    internal interface HQU
    {
        bool U { get; set; }
        string G { get; set; }
        /// <summary>
        /// The default JQU.U is baked into each call site at compile time, like any C# optional
        /// parameter.
        /// </summary>
        global::System.Guid T(string title, DateTime when, string data, GVU kind, JQU mode = JQU.U);
        /// <summary>
        /// Same as the overload above, except the caller supplies the Guid instead of receiving one
        /// back as the return value.
        /// </summary>
        global::System.Guid T(global::System.Guid id, string title, DateTime when, string data, GVU kind, JQU mode = JQU.U);
        void N(global::System.Guid id);
        void W(string name);
        void D(global::System.Type type);
        /// <summary>
        /// The generic overload checks at compile time that the type implements
        /// Pelvedor.ICommandMethodLibrary, while D(Type) takes any Type.
        /// </summary>
        void D<TLibrary>()
            where TLibrary : global::Pelvedor.ICommandMethodLibrary;
        /// <summary>
        /// Each bool method from here down is followed by a Task&lt;bool&gt; method with the same
        /// parameters: Z/Y and V/J take an id, and H/C and X/O take none.
        /// </summary>
        bool Z(global::System.Guid id);
        global::System.Threading.Tasks.Task<bool> Y(global::System.Guid id);
        bool V(global::System.Guid id);
        global::System.Threading.Tasks.Task<bool> J(global::System.Guid id);
        bool H();
        global::System.Threading.Tasks.Task<bool> C();
        bool X();
        global::System.Threading.Tasks.Task<bool> O();
    }
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IOU
    {
        string ImageUrl { get; set; }
        string ThumbUrl { get; set; }
        string Caption { get; set; }
        /// <summary>
        /// Typed as string, not Guid, unlike the Guid ids used elsewhere in this namespace.
        /// </summary>
        string InternalGuid { get; set; }
    }
    internal interface JRB
    {
        void U(string value);
        bool G(global::System.Guid id, DataSet data);
        void T(global::System.Guid id, DataSet data);
        void N(global::System.Guid id, DataSet data);
        /// <summary>
        /// Takes three separate Guids and a DataTable and returns a new DataSet instead of changing
        /// a passed-in one.
        /// </summary>
        DataSet W(global::System.Guid firstId, global::System.Guid secondId, global::System.Guid thirdId, DataTable table);
        event TransferProgressDelegate D;
        event global::Pelvedor.ProgressCallback Z;
        /// <summary>
        /// This pair takes decimal values, while X below takes doubles.
        /// </summary>
        void Y(decimal first, decimal second);
        DataSet V();
        DataSet J();
        DataSet H(global::System.Guid id);
        DataSet C(global::System.Guid id);
        void X(double first, double second);
        DataSet NotificationGetCategories();
        DataSet O();
        DataSet I(DataTable table);
        /// <summary>
        /// The modified value is a ulong, as in R, GetCampaigns, GetChats, GetChatMessages and
        /// GetPushMessages, as well as VRB's T, N, D and Z.
        /// </summary>
        DataSet R(ulong modified);
        DataSet Q();
        DataSet EB(global::System.Guid id, string first, string second, string third, string fourth);
        /// <summary>
        /// The overloads differ only in count: four strings here, six in the other.
        /// </summary>
        DataSet EB(global::System.Guid id, string first, string second, string third, string fourth, string fifth, string sixth);
        DataSet BB(global::System.Guid id, string first, string second);
        DataSet UB(global::System.Guid id);
        DataSet GB(global::System.Guid id, string value, global::System.Guid otherId);
        DataSet AB(global::System.Guid id, string first, string second, string third);
        DataSet TB(global::System.Guid id, string value);
        DataSet PB(global::System.Guid id, string first, string second, string third);
        DataSet NB(string value, global::System.Guid id);
        DataSet GetRegisteredUsers(global::System.Guid applicationId);
        /// <summary>
        /// Either id may be null, because both are Nullable&lt;Guid&gt;.
        /// </summary>
        DataSet GetUserInfo(global::System.Nullable<global::System.Guid> customerId, global::System.Nullable<global::System.Guid> customerAccountId);
        DataSet GetUserAccountInfo(global::System.Guid applicationId, global::System.Guid applicationUserId);
        DataSet UpdateAuthorizationLevel(global::System.Guid targetApplicationUserId, int authorizationLevel);
        DataSet UpdateAccount(global::System.Guid customerApplicationUserId, int value);
        /// <summary>
        /// Both validity bounds are nullable, so a campaign can be created with an open start or
        /// end.
        /// </summary>
        DataSet CreateCampaign(global::System.Guid applicationItemId, string name, global::System.Guid imageId, int campagneType, string campagneValue, string condition, global::System.Nullable<global::System.DateTimeOffset> validFrom, global::System.Nullable<global::System.DateTimeOffset> validUntill, int usageType, int usageCount);
        DataSet GetCampaigns(global::System.Guid applicationItemId, ulong modified);
        DataSet RedeemCampaign(global::System.Guid loyaltyCardApplicationItemId, global::System.Guid campaignId, global::System.Guid customerApplicationUserId);
        DataSet GetAccountHistory(global::System.Guid customerApplicationUserId);
        DataSet WB(global::System.Guid id, string value, int number);
        DataSet GetChats(global::System.Guid applicationId, global::System.Nullable<global::System.Guid> applicationItemId, string userIdentifier, ulong modified);
        /// <summary>
        /// Adds page and count to the GetChats-style filters for paged retrieval of messages.
        /// </summary>
        DataSet GetChatMessages(global::System.Guid applicationId, global::System.Nullable<global::System.Guid> applicationItemId, string userIdentifier, string targetUserIdentifier, ulong modified, int page, int count);
        DataSet SendChatMessage(global::System.Guid applicationId, global::System.Nullable<global::System.Guid> applicationItemId, string fromUserIdentifier, string targetUserIdentifier, string message);
        DataSet SendPushMessage(global::System.Guid applicationId, string message, global::System.Nullable<global::System.DateTimeOffset> sendDate);
        DataSet SendPushMessage(global::System.Guid applicationId, global::System.Guid targetApplicationUserId, string message, global::System.Nullable<global::System.DateTimeOffset> sendDate);
        DataSet GetPushMessages(global::System.Guid applicationId, global::System.Guid applicationUserId, ulong modified);
        DataSet DeletePushMessage(global::System.Guid applicationId, global::System.Guid pushMessageId);
        DataSet DB(global::System.Guid id);
    }
    /// <summary>
    /// All three values arrive in one callback, so a handler decides success from ex, not from
    /// which argument is set.
    /// </summary>
    internal delegate void KIB<TResult>(TResult result, byte[] output, global::System.Exception ex);
    internal interface KXB<TValue>
    {
        void ZD(TValue value);
    }
    internal interface LPB
    {
        event global::System.EventHandler<WPU> GP;
    }
    /// <summary>
    /// TItem is constrained to IOU, so implementers can read ImageUrl, ThumbUrl, Caption and
    /// InternalGuid on each item of NZ.
    /// </summary>
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface MOU<TItem>
        where TItem : IOU
    {
        /// <summary>
        /// NZ has only a getter, but a List&lt;T&gt; can still be changed by anyone holding it.
        /// </summary>
        global::System.Collections.Generic.List<TItem> NZ {
            get;
        }
        void XA();
        event WJU SD;
        event LJU VD;
    }
    internal interface RHU<TToken>
    {
        TToken U(TToken token);
        TToken G(TToken token);
        TToken T { get; set; }
        int N {
            get;
        }
        int W {
            get;
        }
        void D();
    }
    internal interface SLU
    {
        /// <summary>
        /// U is a predicate over Pelvedor.CMSListContent that returns true or false for each item.
        /// </summary>
        global::System.Func<global::Pelvedor.CMSListContent, bool> U {
            get;
        }
        bool G {
            get;
        }
        AEU ListDefinition {
            get;
        }
    }
    internal delegate void TRB(object exceptionObject);
    /// <summary>
    /// Any implementation must assign compressed before returning, as C# requires for out
    /// parameters, even when it does not use the result.
    /// </summary>
    internal delegate TResult UIB<TRequest, TResult>(byte[] input, SIB<TRequest> request, out byte[] compressed);
    internal delegate byte[] URB<TInput>(TInput input);
    internal interface VRB
    {
        void U(string value);
        DataSet G(string first, string second, string third);
        DataSet G(global::System.Guid id, string value);
        DataSet T(global::System.Guid id, ulong modified, bool flag);
        DataSet N(ulong modified);
        DataSet W(string value);
        DataSet D(string key, ulong modified);
        DataSet Z(string key, ulong modified);
        event TransferProgressDelegate Y;
        event global::Pelvedor.ProgressCallback V;
    }
    internal delegate void YIB<TResult>(KIB<TResult> completedHandler);
    internal delegate global::System.Collections.Generic.IList<TItem> YVU<TSource, TItem>(TSource dataObject);
    /// <summary>
    /// The exception is typed object, as in TRB, so handlers cannot assume it is an Exception.
    /// </summary>
    internal delegate void ZXB(YXB sender, object exceptionObject, QIB request);
}
