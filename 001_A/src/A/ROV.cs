using System;
using System.Data;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace A {
  internal interface ROV {
    /// <summary>
    /// G defaults to true.
    /// </summary>
    void Q(DataSet I,IGV V,bool G= true);
    DataSet H(IGV I,JToken V);
    DataSet Y(IGV I,string V);
    DataSet R(IGV I,XDocument V);
    void Z(IGV I);
    DataSet U(IGV I);
    DataSet U(IGV I,bool V);
    DateTime N(IGV I);
    string X(IGV I);
    bool C(IGV I);
  }
}
