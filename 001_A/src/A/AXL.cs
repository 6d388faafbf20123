/*
 * Declares a generic contract over one type H: two methods that each map an H to another H, a
 * settable H property, two read-only ints and a parameterless action.
 */
namespace A
{
    internal interface AXL<H>
    {
        H W (H p0);
        H N (H p0);

        H Q
        {
            get;
            set;
        }

        int Y
        {
            get;
        }

        int U
        {
            get;
        }

        void X ();
    }
}
