/*
 * Five values, 0 to 4. default(VVH) is H.
 */
using Android.Runtime;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using static Android.Views.View;

namespace A
{
	internal enum VVH
	{
		H = 0,
		T = 1,
		O = 2,
		Q = 3,
		X = 4
	}
}
