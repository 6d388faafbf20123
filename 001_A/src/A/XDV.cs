/*
 * Declares DTV, a contract around ApplicationInfo entries keyed by string, a current
 * ApplicationInfo and ApplicationItem, and KTV-tagged operations optionally scoped by
 * ApplicationInfo or a string and a TimeSpan. GI takes a DataSet, an ApplicationInfo and a
 * ProgressCallback and yields another ApplicationInfo through an out parameter. DTV also holds a
 * settable NextUpdateCheck time and interval and raises application and application-item change
 * events. KTV is a three-member enum, and FHI is a delegate that takes an Object exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pelvedor;
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace A{
  internal interface DTV {
    Dictionary<string,ApplicationInfo> Z { get;}
    ApplicationInfo N { get;}
    Pelvedor.ApplicationItem X { get;}
    bool D (string I);
    void EI(KTV I);
    void EI(KTV I,TimeSpan V);
    void EI(ApplicationInfo I,KTV V);
    void EI(ApplicationInfo I,KTV V,TimeSpan G);
    void EI(string I,KTV V);
    void EI(string I,KTV V,TimeSpan G);
    void II(string I);
    long VI(KTV I);
    long VI(KTV I,ApplicationInfo V);
    String BI(ApplicationInfo I,KTV V);
    void SI ();
    void SI(bool I);
    void SI(Action I);
    void SI(Action I,bool V);
    /// <summary>
    /// Every implementation must assign the out ApplicationInfo G before returning normally.
    /// </summary>
    void GI(DataSet I,ApplicationInfo V,out ApplicationInfo G,
      ProgressCallback T);
    void FI ();
    bool MI(String I);
    void C(ApplicationInfo I);
    void WI(Pelvedor.ApplicationItem I);
    void WI(Pelvedor.ApplicationItem I,bool V);
    void TI(Action<DTV> I);
    void JI ();
    void OI(ApplicationInfo I);
    /// <summary>
    /// NextUpdateCheck is a DateTime and NextUpdateCheckInterval a TimeSpan, both settable, so
    /// callers can reschedule through the interface.
    /// </summary>
    DateTime NextUpdateCheck { get; set;}
    TimeSpan NextUpdateCheckInterval { get; set;}

    event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> H;

    event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> R;
  }
  internal enum KTV {
    I, V, G
  }
  internal delegate void FHI(Object exception);
}
