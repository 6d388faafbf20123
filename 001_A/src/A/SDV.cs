using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Runtime;
using Android.Speech;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DataModel;
using Java.IO;
using Java.Text;
using Java.Util;

namespace A {
  /// <summary>
  /// Exposes a single read-only string.
  /// </summary>
  internal interface QKI {
    string I { get;}
  }

  /// <summary>
  /// Takes a CMSListContent.
  /// </summary>
  internal interface SDV {
    void I(Pelvedor.CMSListContent I);
  }
}
