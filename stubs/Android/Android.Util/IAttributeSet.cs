// Stand-in for Mono.Android's Android.Util.IAttributeSet: the attributes of a view from a layout file.
using Android.Runtime;

namespace Android.Util
{
	public partial interface IAttributeSet : IJavaObject
	{
	}
}
