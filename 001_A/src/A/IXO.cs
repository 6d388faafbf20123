/*
 * Exposes one read-only Android Support ViewPager property, named H.
 */
using Android.Support.V4.View;

namespace A
{
	internal interface IXO
	{
		ViewPager H {
			get;
		}

	}
}
