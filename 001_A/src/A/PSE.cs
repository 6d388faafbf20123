using System;
using Android.Util;
using Newtonsoft.Json;
using Pelvedor;
using Android.Content;
using Org.Json;
namespace A{internal delegate void PSE<I>(Action<I,Exception> onCompleted);}
