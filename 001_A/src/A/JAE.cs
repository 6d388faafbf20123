/*
 * Three-member enum starting at I, value 0.
 */
using Android.Util;
using Newtonsoft.Json;
using Pelvedor;
using Android.Content;
using Android.OS;
namespace A {
	internal enum JAE {
		I,
		W,
		V
	}
}
