/*
 * Declares a contract marked Preserve with AllMembers = true and built on Pelvedor ShakeInfo. It
 * has a settable Allowed flag and events that deliver nothing, a sequence of ShakeInfo, or a
 * single one. Its void operations take an ApplicationItem, a PropertyBag, one ShakeInfo or
 * nothing, and MGV exposes a list of ShakeInfo.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace A{
  [Pelvedor.Preserve(AllMembers = true)]
  internal interface DOV {
    Boolean Allowed { get; set;}

    event Action HFI;

    event Action<IEnumerable<Pelvedor.Services.ShakeInfo>> UFI;

    event Action<Pelvedor.Services.ShakeInfo> ZFI;
    void TGV(Pelvedor.ApplicationItem I);
    void JGV(Pelvedor.PropertyBag I);
    void OGV ();
    void WGV ();
    void PGV(Pelvedor.Services.ShakeInfo I);
    void YGV ();
    void AGV ();
    /// <summary>
    /// Read-only property, but the List it returns can still be changed by any caller that holds
    /// it.
    /// </summary>
    List<Pelvedor.Services.ShakeInfo> MGV { get;}
  }
}
