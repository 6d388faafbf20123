/*
 * Declares internal delegates, interfaces and enums, and two SQK-derived bindings that copy values
 * read through DVK bindings onto a control proxy. DQK feeds a QN map view, either as one string or
 * as a pair of numbers taken from two bindings. CQK writes a single text value into the proxy, but
 * only while the proxy is visible. Both read the source through `gbs.T(source)`, and DQK also
 * reads its second binding through `gbv.T(source)`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace A
{
  /// <summary>
  /// The function receives the completion callback, which is then invoked with a result of type T
  /// and an exception.
  /// </summary>
  internal delegate void AAG<T>(Action<T, Exception> onCompleted);

  internal interface AAK
  {
    string T { get; }
    bool G { get; }
    bool Q { get; }
    bool O { get; }
    void H(string text);
    void H(string text, string link);
    void H(string text, Uri link);
    void H(string text, string link, string title);
    void H(string text, Uri link, string title);
    bool V();
    void Y(TTK content, System.EventHandler<GRG> completed);
    void Y(Pelvedor.CMSListContent content, System.EventHandler<GRG> completed);
    void Y(YJG content, System.EventHandler<GRG> completed);
    bool D();
    void C(TTK content, string text, System.EventHandler<GRG> completed);
    void C(Pelvedor.CMSListContent content, string text, System.EventHandler<GRG> completed);
    void C(YJG content, string text, System.EventHandler<GRG> completed);
    bool W();
  }

  /// <summary>
  /// The result is returned, and the compressed bytes come back separately through the out
  /// parameter.
  /// </summary>
  internal delegate G AEG<T, G>(byte[] input, BAG<T> request, out byte[] compressed);
  internal interface BAG<T0>
  {
    T0 ID { get; set; }
    object Result { get; set; }
    string URL { get; set; }
    string OutputPath { get; set; }
    string FallBackOutputPath { get; set; }
    bool SaveEncrypted { get; set; }
    string EncryptionToken { get; set; }
    BAG<T0> ContinueWith { get; set; }
    System.Collections.Generic.Dictionary<string, object> Arguments { get; set; }
    WebHeaderCollection WebHeaderCollection { get; set; }
    void Q();
    void O(Exception exception);
    bool H(string key, bool defaultValue);
    T V<T>(string key, T defaultValue);
  }

  internal enum BLK
  {
    T,
    G,
    Q,
    O,
    H,
  }

  internal interface BRK
  {
    bool T { get; }
    string G { get; }
    int Q { get; }
    int O { get; }
    string H { get; }
    object V(string name);
  }

  internal interface BVG : TP
  {
    YRK SG { get; set; }
    TP YG { get; }
    HAK TG { get; }
    HAK GG { get; }
    string DG { get; }
    string CG { get; }
    bool PG { get; }
    bool WG { get; }
    bool UG { get; }
    bool FG { get; }
    bool NG { get; }
    string IG { get; }
    event System.EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> XG;
    void W(HAK source, YRK state);
    void EG();
    void AG();
    void ZG();
    void RG();
    void JG();
  }

  internal delegate void BWK(object exception);
  internal enum CFK
  {
    T,
    G
  }

  internal interface CLK
  {
    void T();
  }

  [SuppressMessage("ReSharper", "ParameterHidesMember")]
  internal interface CRK
  {
    void T(PRK item);
    void G(PRK item);
    bool Q(PRK item);
    bool Q(object item);
    void O();
    void H();
  }

  internal enum DFK
  {
    T,
    G,
    Q,
    O,
    H,
    V,
  }

  internal interface DRK
  {
    void T(Pelvedor.ApplicationInfo info);
    void G();
  }

  internal delegate T EEG<T>(object input);

  [UTG(AllMembers = true)]
  internal interface EEK
  {
    string ImageUrl { get; set; }
    string ThumbUrl { get; set; }
    string Caption { get; set; }
    string InternalGuid { get; set; }
  }
  
  [SuppressMessage("ReSharper", "TypeParameterCanBeVariant")]
  internal interface ENK<T0>
  {
    T0 T(T0 value);
    T0 G(T0 value);
    T0 Q { get; set; }
    int O { get; }
    int H { get; }
    void V();
  }

  internal sealed class DQK : SQK
  {
    /// <summary>
    /// The second binding is kept in gbv and read only in the two-value branch of T.
    /// </summary>
    public DQK(Pelvedor.Scripting.ControlProxy proxy, DVK binding, DVK secondBinding)
      : base(proxy, binding) { gbv = secondBinding; }

    public DQK(Pelvedor.Scripting.ControlProxy proxy, DVK binding)
      : base(proxy, binding)
    {
    }

    /// <summary>
    /// Left empty, so only T pushes values to the map.
    /// </summary>
    public override void G(object source) { }
    /// <summary>
    /// Does nothing unless the proxy's View is a QN. The map's `bas` value picks the mode: for
    /// QN.JF.G, one string from the first binding goes to CY; for any other value, both bindings
    /// are converted and passed to WY.
    /// </summary>
    public override void T(object source)
    {
      var map = Q.View as QN;
      if (map != null)
      {
        if (map.bas == QN.JF.G)
        {
          // An empty or null result from JKK.jvr leaves the map unchanged.
          var maps2 = JKK.jvr(gbs.T(source));
          if (!string.IsNullOrEmpty(maps2))
            map.CY(maps2);
        }
        else
        {
          var lat = JKK.jvx(gbs.T(source));
          var lon = JKK.jvx(gbv.T(source));
          // Both conversions must produce a value. If either binding yields null, WY is skipped
          // and the map keeps its previous position.
          if (lat.HasValue && lon.HasValue)
            map.WY(lat.Value, lon.Value);
        }
      }
    }
  }

  internal sealed class CQK : SQK
  {
    public CQK(Pelvedor.Scripting.ControlProxy proxy, DVK binding)
      : base(proxy, binding) { }

    /// <summary>
    /// Visibility is checked before anything is written, so a hidden control keeps its old text
    /// until it is updated again.
    /// </summary>
    public override void T(object source) { if (base.Q.Visible) Q(source, false); }
    public override void G(object source) { if (base.Q.Visible) Q(source, true); }
    /// <summary>
    /// Reduces the bound value to one string. The flag is passed as false from T and true from G,
    /// but it does not change the result here.
    /// </summary>
    public void Q(object source, bool flag)
    {
      var proxy = base.Q;
      if (proxy == null) return;
      var value = gbs.T(source);
      var list = value as System.Collections.IList;
      // For a list value only the first element is used. For example, ["a","b"] yields "a", and an
      // empty list yields an empty string.
      if (list != null)
        value = list.Count > 0 ? list[0] : string.Empty;
      // A null value becomes an empty string, so Value is always set to a string.
      proxy.Value = value == null ? string.Empty : value.ToString();
    }
  }
}
