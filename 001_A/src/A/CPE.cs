using Pelvedor;
using Android.Gms.Maps.Model;
namespace A {
	/// <summary>
	/// Six members in declaration order; the values are implicit, from 0 to 5.
	/// </summary>
	internal enum CPE { I, W, V, J, Q, R }
}
