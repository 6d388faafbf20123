using System;
using System.Collections.Generic;

using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A{
  /// <summary>
  /// Allowed can be read and written by callers.
  /// </summary>
  [Pelvedor.Preserve(AllMembers = true)]
  internal interface DOV {
    Boolean Allowed { get; set;}

    event Action HFI;

    /// <summary>
    /// UFI reports a batch and ZFI a single KOV.
    /// </summary>
    event Action<IEnumerable<KOV>> UFI;

    event Action<KOV> ZFI;
    void TGV(CMI I);
    void JGV(GZI I);
    void OGV ();
    void WGV ();
    void PGV(KOV I);
    void YGV ();
    void AGV ();
    List<KOV> MGV { get;}
  }
}
