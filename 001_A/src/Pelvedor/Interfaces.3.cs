/*
 * Declares contracts only: internal interfaces and one plain struct, with no executable code. RBK
 * raises UBK and UYK events and IEK raises VYK and UYK events, so implementers must invoke those
 * delegates with their matching signatures. Many members come as overload families whose extra
 * parameters add a context, a scope, a URL form or a target.
 */
using A;
namespace Pelvedor
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading.Tasks;

    internal interface BZK
    {
        void T();
    }

    /// <summary>
    /// J is overloaded for YGK and object; an argument statically typed YGK binds to the first
    /// form, and any other argument binds to the object form.
    /// </summary>
    internal interface DGK
    {
        void T(YGK item);
        void R(YGK item);
        bool J(YGK item);
        bool J(object item);
        void X();
        void N();
    }

    internal interface GBK
    {
        string Name { get; }
        Type CommandMethodAttributeType { get; }
        bool T(string name);
        void R(string name, Exception error);
        void J(Assembly assembly);
        void X(Type type);
    }

    /// <summary>
    /// T returns the result directly and R returns it as a Task; J is marked Obsolete and takes
    /// optional callbacks, both defaulting to null, instead of returning anything.
    /// </summary>
    internal interface GGK
    {
        Pelvedor.Services.ExternalWebCallResult T(XMK call);
        Task<Pelvedor.Services.ExternalWebCallResult> R(XMK call);
        [Obsolete("Please use ExecuteAsync instead")]
        void J(XMK call, Action onSuccess = null, Action<Exception> onError = null);
    }

    [Pelvedor.Preserve(AllMembers = true)]
    internal interface IEK<T> where T : WEK
    {
        List<T> XU { get; }
        void QJ();
        event VYK AV;
        event UYK FV;
    }

    /// <summary>
    /// X and O form parallel overload sets, each adding an FWT context and then a scope argument; X
    /// also takes a defaultValue and returns object.
    /// </summary>
    internal interface KLK
    {
        bool T();
        Dictionary<string, object> R(FWT context);
        bool J();
        object X(string key, object defaultValue);
        object X(string key, object defaultValue, FWT context);
        object X(string key, object defaultValue, FWT context, T scope);
        Pelvedor.DataModel.ApplicationUser N();
        Pelvedor.DataModel.ApplicationUser N(Guid userId);
        Dictionary<string, IGT> Z();
        void H();
        void V();
        void U();
        void O(string key, object value);
        void O(string key, object value, FWT context);
        void O(string key, object value, FWT context, T scope);
        void D(Pelvedor.DataModel.ApplicationUser user);
    }

    /// <summary>
    /// T is overloaded for six argument types, so a bare null argument matches several
    /// reference-type overloads and is ambiguous.
    /// </summary>
    internal interface KZT
    {
        void T(Pelvedor.CMSListContent content);
        void T(string value);
        void T(JIK item);
        void T(RPK item);
        void T(List<string> values);
        void T(List<JIK> items);
        void R(string value);
    }

    internal interface NMK<T>
    {
        ACT<T> RU { get; set; }
    }

    internal interface PELVATIA
    {
        string T { get; }
    }

    /// <summary>
    /// N accepts a URL either as a string or as a Uri, each with an extra overload that adds a
    /// title; H and U each accept an RPK, CMSListContent or FWT target together with an
    /// EventHandler&lt;XGT&gt;.
    /// </summary>
    internal interface PLK
    {
        string T { get; }
        bool R { get; }
        bool J { get; }
        bool X { get; }
        void N(string text);
        void N(string text, string url);
        void N(string text, Uri uri);
        void N(string text, string url, string title);
        void N(string text, Uri uri, string title);
        bool Z();
        void H(RPK item, EventHandler<XGT> handler);
        void H(Pelvedor.CMSListContent content, EventHandler<XGT> handler);
        void H(FWT context, EventHandler<XGT> handler);
        bool V();
        void U(RPK item, string text, EventHandler<XGT> handler);
        void U(Pelvedor.CMSListContent content, string text, EventHandler<XGT> handler);
        void U(FWT context, string text, EventHandler<XGT> handler);
        bool O();
    }

    internal interface QBK
    {
        event EventHandler WV;
        bool PU { get; }
        void TU();
    }

    /// <summary>
    /// Both J overloads return a Guid and default mode to IGK.T; the second also takes an explicit
    /// id. H/V, U/O, D/Y and I/Q each pair a bool member with a Task&lt;bool&gt; member.
    /// </summary>
    internal interface QGK
    {
        bool T { get; set; }
        string R { get; set; }
        Guid J(string name, DateTime time, string data, XBK kind, IGK mode = IGK.T);
        Guid J(Guid id, string name, DateTime time, string data, XBK kind, IGK mode = IGK.T);
        void X(Guid id);
        void N(string name);
        void Z(Type type);
        void Z<T>() where T : Pelvedor.ICommandMethodLibrary;
        bool H(Guid id);
        Task<bool> V(Guid id);
        bool U(Guid id);
        Task<bool> O(Guid id);
        bool D();
        Task<bool> Y();
        bool I();
        Task<bool> Q();
    }

    internal interface RBK
    {
        WCT Request { get; set; }
        object DataObject { get; set; }
        bool CanRefresh { get; }
        DateTime OV { get; }
        event UBK AV;
        event UYK FV;
        event Action BV;
        event Action DV;
        void QJ(bool force = false);
        bool YV<T>(out IList<T> items);
    }

    internal interface RNT
    {
        event EventHandler<HNK> TN;
    }

    internal interface UQT<T>
    {
        void VV(T item);
    }

    internal interface VCK
    {
        Guid T { get; }
        string R { get; }
        string Image { get; }
        string Description { get; }
        DateTime? J { get; }
        string X { get; }
        string N { get; }
        Pelvedor.CMSListContent Z(string key);
    }

    internal interface WMK<T0>
    {
        T0 T(T0 value);
        T0 R(T0 value);
        T0 J { get; set; }
        int X { get; }
        int N { get; }
        void Z();
    }

    /// <summary>
    /// Fields are public and mutable; because ivb holds a List reference, copies of the struct
    /// share one list, and a default instance has both fields null.
    /// </summary>
    internal struct QRR
    {
        public string T;
        public List<ARR> ivb;
    }
}
