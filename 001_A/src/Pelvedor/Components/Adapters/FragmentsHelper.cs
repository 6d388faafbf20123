/*
 * Returns a support-library fragment for a FragmentInfo. It reuses the cached instance while that
 * instance is not being removed, and otherwise creates a new one. Null input and any failure,
 * which is logged, return null.
 */
using System;
using Android.Content;
using Android.Support.V4.App;

namespace Pelvedor.Components.Adapters
{
	internal class FragmentsHelper
	{
		internal static global::Android.Support.V4.App.Fragment Instantiate(Context context,FragmentInfo info)
		{
			try
			{
				if (info==null)
					return null;

				if (info.Instance!=null 
				 && info.Instance.IsRemoving==false)
					return info.Instance;
 
				// The new fragment is built from the Java class name of info.Fragment. It is not
				// stored back into info.Instance, so each call here makes another instance.
				var fragment = global::Android.Support.V4.App.Fragment.Instantiate
				(
					context,
					Java.Lang.Class.FromType(info.Fragment).Name,
					info.Args
				);

				fragment.Arguments = info.Args;
				return fragment;
			}
			catch (Exception e)
			{
				Log.Error("Error instantiating new Fragment: {0}",e.ToString());
			}

			return null;
		}
    }
}
