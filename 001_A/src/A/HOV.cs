using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using CI= Android.Content.Intent;

namespace A {
  internal interface HOV {
    void I(CMSListContent I);
    void I(String I);
    void I(Pelvedor.PropertyBag I);
    void I(Pelvedor.CMSList I);
    void I(List<string> I);
    void I(List<Pelvedor.PropertyBag> I);
    void V(String I);
  }
}
