/*
 * Interface over application information: a dictionary of ApplicationInfo by string key, a single
 * ApplicationInfo and ApplicationItem, update-check timing, and two events. It also declares
 * overload families H, U, C and II.
 */
namespace A
{
  using System;
  using System.Collections.Generic;
  using Pelvedor;
  using System.Data;

  interface ZRV
  {
    Dictionary<string, ApplicationInfo> I { get; }

    ApplicationInfo V { get; }

    Pelvedor.ApplicationItem J { get; }

    DateTime NextUpdateCheck { get; set; }

    TimeSpan NextUpdateCheckInterval { get; set; }

    event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> R;

    event EventHandler<LGV> Y;

    bool G(string I);

    /// <summary>
    /// H comes in six forms, each taking a KGV, optionally led by an ApplicationInfo or a string
    /// and optionally followed by a TimeSpan.
    /// </summary>
    void H(KGV I);

    void H(KGV I, TimeSpan V);

    void H(ApplicationInfo I, KGV V);

    void H(ApplicationInfo I, KGV V, TimeSpan J);

    void H(string I, KGV V);

    void H(string I, KGV V, TimeSpan J);

    void N(string I);

    /// <summary>
    /// U returns a long for a KGV, optionally with an ApplicationInfo.
    /// </summary>
    long U(KGV I);

    long U(KGV I, ApplicationInfo V);

    string O(ApplicationInfo I, KGV V);

    void C();

    void C(bool I);
    
    void C(Action I);

    void C(Action I, bool V);

    /// <summary>
    /// W takes a DataSet, an ApplicationInfo and a ProgressCallback, and hands back another
    /// ApplicationInfo through an out parameter.
    /// </summary>
    void W(DataSet I, ApplicationInfo V, out ApplicationInfo J, ProgressCallback R);
    
    void Z();

    bool D(string I);

    void T(ApplicationInfo I);

    /// <summary>
    /// X takes a callback that receives a ZRV.
    /// </summary>
    void X(Action<ZRV> I);

    void Q();

    void BI(ApplicationInfo I);

    void II(Pelvedor.ApplicationItem I);

    void II(Pelvedor.ApplicationItem I, bool V);
  }
}
