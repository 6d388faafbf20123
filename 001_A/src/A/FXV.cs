/*
 * Interface of operations keyed by a Pelvedor.DataModel.AMWebservice. Three build a DataSet from a
 * JToken, a string or an XDocument, and one takes a DataSet with a bool that defaults to true. The
 * rest return a DataSet, with or without an extra bool, or return a DateTime, a string or a bool,
 * apart from Y, which returns nothing.
 */
namespace A
{
  using System;
  using System.Data;
  using System.Xml.Linq;
  using Pelvedor;
  using Newtonsoft.Json.Linq;

  interface FXV
  {
    void I(DataSet I, Pelvedor.DataModel.AMWebservice V, bool J = true);
    DataSet V(Pelvedor.DataModel.AMWebservice I, JToken V);
    DataSet J(Pelvedor.DataModel.AMWebservice I, string V);
    DataSet R(Pelvedor.DataModel.AMWebservice I, XDocument V);
    void Y(Pelvedor.DataModel.AMWebservice I);
    DataSet G(Pelvedor.DataModel.AMWebservice I);
    DataSet G(Pelvedor.DataModel.AMWebservice I, bool V);
    DateTime H(Pelvedor.DataModel.AMWebservice I);
    string N(Pelvedor.DataModel.AMWebservice I);
    bool U(Pelvedor.DataModel.AMWebservice I);
  }
}
