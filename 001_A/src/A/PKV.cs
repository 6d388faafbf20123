using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components;
using System;
namespace A{internal interface PKV{event EventHandler<KeyValueEventArgs<int,Java.Lang.Object>> OnItem;}}
