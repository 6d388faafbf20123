/*
 * Supplies a home-ads fragment whose item factory turns each content entry into a CMSListFragment
 * built from the entry's image id and a local path derived from its name.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;

namespace Pelvedor
{
	internal sealed class CMSListHomeAdsFragment : HomeAdsFragment<CMSListContent>
	{
		internal CMSListHomeAdsFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal CMSListHomeAdsFragment(Fragment parent) : base(parent)
		{
			factory();
		}

		internal CMSListHomeAdsFragment(Context context) : base(context)
		{
			factory();
		}

		internal CMSListHomeAdsFragment(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			factory();
		}

		private void factory()
		{
			// Each entry's Name is made file-name-safe, turned into a relative path and then
			// resolved by PathHelper, so entries with the same safe name resolve to the same path.
			Factory = (s) => new CMSListFragment(s.ImageId, PathHelper.GetPath(PathHelper.GetRelativePath(s.Name.ToSafeFileName())));
		}
	}
}
