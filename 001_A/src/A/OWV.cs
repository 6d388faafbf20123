using Android.Support.V4.Widget;
using System;
namespace A{internal interface OWV{event Action<int> OverScrolled;event Action OverScrollCanceled;void CancelCurrentOverscroll();}}
