namespace A
{
  using System;
  using System.Data;
  using System.Xml.Linq;
  using Pelvedor;
  using Newtonsoft.Json.Linq;

  /// <summary>
  /// Every member is keyed by a GEI; G has a second overload with an extra bool.
  /// </summary>
  interface FXV
  {
    /// <summary>
    /// J defaults to true.
    /// </summary>
    void I(DataSet I, GEI V, bool J = true);
    DataSet V(GEI I, JToken V);
    DataSet J(GEI I, string V);
    DataSet R(GEI I, XDocument V);
    void Y(GEI I);
    DataSet G(GEI I);
    DataSet G(GEI I, bool V);
    DateTime H(GEI I);
    string N(GEI I);
    bool U(GEI I);
  }
}
