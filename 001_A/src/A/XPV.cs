namespace A
{
  using Android.Support.V4.App;
  using Pelvedor;
  using System;

  /// <summary>
  /// Y has five overloads that add a string or Uri plus an optional string. H and U each take a
  /// JBV, a list content or an SEI, with a Pelvedor.CompletedEventArgs handler.
  /// </summary>
  interface XPV
  {
    string I { get; }

    bool V { get; }

    bool J { get; }

    bool R { get; }

    void Y(string I);

    void Y(string I, string V);

    void Y(string I, Uri V);

    void Y(string I, string V, string J);

    void Y(string I, Uri V, string J);

    bool G();

    void H(Pelvedor.CMSList I, EventHandler<Pelvedor.CompletedEventArgs> V);

    void H(Pelvedor.CMSListContent I, EventHandler<Pelvedor.CompletedEventArgs> V);

    void H(Pelvedor.ApplicationItem I, EventHandler<Pelvedor.CompletedEventArgs> V);

    bool N();

    void U(Pelvedor.CMSList I, string V, EventHandler<Pelvedor.CompletedEventArgs> J);

    void U(Pelvedor.CMSListContent I, string V, EventHandler<Pelvedor.CompletedEventArgs> J);

    void U(Pelvedor.ApplicationItem I, string V, EventHandler<Pelvedor.CompletedEventArgs> J);

    bool O();
  }
}
