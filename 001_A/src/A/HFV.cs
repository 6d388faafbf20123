/*
 * Declares a Guid-keyed contract: two V overloads take a Guid, strings, a DateTime and a Pelvedor
 * ArgumentStore, G takes the Guid alone, and T takes an Android Bundle with a flag.
 */
using System;
using System.Net.Mail;
using System.Net.Mime;

using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using Pelvedor;
using Pelvedor.DataModel;

namespace A {
  internal interface HFV {
    void V(Guid I,string V,string G,DateTime T,string J,Pelvedor.ArgumentStore O);

    /// <summary>
    /// The parameter order matches COV.O's Guid overload, including the XOV argument that defaults
    /// to XOV.I.
    /// </summary>
    void V(Guid I,string V,DateTime G,string T,Pelvedor.ArgumentStore J,XOV O= XOV.I);

    void G(Guid I);
    void T(Android.OS.Bundle I,bool V);
  }
}
