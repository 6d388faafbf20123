/*
 * Declares DataSet operations tied to an AMWebservice. H, Y and R return a DataSet given JSON, a
 * string or an XDocument, and U returns one with an optional flag. Q takes an existing DataSet,
 * and N, X and C return a DateTime, a string and a bool.
 */
using System;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace A {
  internal interface ROV {
    /// <summary>
    /// G defaults to true when Q is called through this interface.
    /// </summary>
    void Q(DataSet I,Pelvedor.DataModel.AMWebservice V,bool G= true);
    DataSet H(Pelvedor.DataModel.AMWebservice I,JToken V);
    DataSet Y(Pelvedor.DataModel.AMWebservice I,string V);
    DataSet R(Pelvedor.DataModel.AMWebservice I,XDocument V);
    void Z(Pelvedor.DataModel.AMWebservice I);
    DataSet U(Pelvedor.DataModel.AMWebservice I);
    DataSet U(Pelvedor.DataModel.AMWebservice I,bool V);
    DateTime N(Pelvedor.DataModel.AMWebservice I);
    string X(Pelvedor.DataModel.AMWebservice I);
    bool C(Pelvedor.DataModel.AMWebservice I);
  }
}
