/*
 * Returns a fragment for a menu entry, reusing the entry's stored instance unless that instance is
 * being removed. Otherwise it instantiates a new fragment by its Java class name. Any exception
 * ends in a null result.
 */
using A;
using Android.Content;
using Android.Support.V4.App;
using Java.Lang;

namespace Pelvedor.Components.CarrefourMenu
{
    internal sealed class MenuFragmentFactory
    {
        internal static Fragment Create(Context context, MenuFragmentEntry entry)
        {
            try
            {
                if (entry == null)
                {
                    return null;
                }
                if (entry.Instance != null)
                {
                    if (!entry.Instance.IsRemoving)
                    {
                        return entry.Instance;
                    }
                }
                // The new fragment is not written back to entry.Instance. A null Fragment type
                // throws here and is handled by the catch.
                Fragment fragment = Fragment.Instantiate(context, Class.FromType(entry.Fragment).Name, entry.Args);
                fragment.Arguments = entry.Args;
                return fragment;
            }
            catch (System.Exception ex)
            {
                // The exception text is passed to YK.G, and the method then falls through to
                // return null.
                YK.G(OJK.N(297671), ex.ToString());
            }
            return null;
        }
    }
}
