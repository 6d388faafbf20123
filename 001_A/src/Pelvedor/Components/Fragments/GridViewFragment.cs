/*
 * Declares a fragment type over GridView with only a parameterless constructor.
 */
using Android.Widget;
using Pelvedor.Components.Fragments.Generic;

namespace Pelvedor.Components.Fragments
{
    class GridViewFragment : GenericViewFragment<GridView>
    {
        public GridViewFragment()
        {

        }
    }
}
