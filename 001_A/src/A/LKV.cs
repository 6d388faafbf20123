using Android.Support.V4.View;
using Pelvedor;
namespace A{internal interface LKV{ViewPager I{get;}}}
