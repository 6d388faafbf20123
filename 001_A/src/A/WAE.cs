using Android.Graphics;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
namespace A{internal delegate void WAE();}
