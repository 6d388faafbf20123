namespace A
{
  using Pelvedor;
  using Pelvedor.DataModel;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  /// <summary>
  /// Several queries have two overloads: one takes a JBV, the other a QEI constrained to AMObject.
  /// </summary>
  interface WYV
  {
    CMSListContent I { get; }

    event EventHandler<HGV> V;

    List<CMSListContent> J(ZQI I, CMSListContent V);

    JBV R(Guid I);

    /// <summary>
    /// The type parameter must be an AMObject.
    /// </summary>
    List<SQI> Y<I>(QEI<I> p0) where I : AMObject;

    AQI G<I>(QEI<I> p0) where I : AMObject;

    object H(string I, CMSListContent V);

    bool N(object I);

    ReadOnlyCollection<ZQI> U(JBV I);

    ReadOnlyCollection<ZQI> U<I>(QEI<I> p0) where I : AMObject;

    ReadOnlyCollection<ZQI> O(JBV I);

    ReadOnlyCollection<ZQI> O<I>(QEI<I> p0) where I : AMObject;

    void C(JBV I);

    void W(CMSListContent I);
  }
}
