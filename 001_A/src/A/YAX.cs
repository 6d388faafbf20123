using System.Collections.Generic;
using Android.Graphics;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;


namespace A {
  internal delegate V LGI<I,V>(string filepath,SFI<I> request);

  internal delegate V UGI<I,V>(byte[] input,SFI<I> request);

  internal delegate V NGI<I,V>(byte[] input,SFI<I> request,out byte[] compressed);

  internal delegate IList<V> MHI<I,V>(I dataObject);

  internal delegate void SHI();

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services","4.0.30319.1")]
  internal delegate void MFV(object sender,TFV e);
}
