/*
 * Declares operations on a DataSet paired with ApplicationInfo; two return Boolean, W also takes
 * an Action, and T hands back an AMDeploymentInfo through an out parameter.
 */
using System;
using System.Data;
using Pelvedor;

namespace A {
  internal interface CTV {
    Boolean J(DataSet I,ApplicationInfo V);
    Boolean O(DataSet I,ApplicationInfo V);
    void W(ApplicationInfo I,Action V);
    void T(ApplicationInfo I,out Pelvedor.DataModel.AMDeploymentInfo V);
  }
}
