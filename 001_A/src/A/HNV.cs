using System;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;

namespace A {
  internal delegate Byte[] HFI<I>(I input);
}
