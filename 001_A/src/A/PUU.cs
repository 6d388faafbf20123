/*
 * Wraps a PD whose Fragment follows the ApplicationItem. Setting the item, including through the
 * item constructor, also sets Fragment from WE.vq, so the two stay in step; the other constructors
 * leave both unset.
 */
namespace A
{
    internal sealed class PUU : PD,
                                HD
    {
        private Pelvedor.ApplicationItem applicationItem;

        public PUU(nint handle,
                   Android.Runtime.JniHandleOwnership transfer) :
                base(handle, transfer)
        {
            return;
        }

        internal PUU()
        {
            return;
        }

        internal PUU(Pelvedor.ApplicationItem item)
        {
            ApplicationItem = item;
            return;
        }

        public Pelvedor.ApplicationItem ApplicationItem
        {
            get
            {
                return applicationItem;
            }
            set
            {
                applicationItem = value;
                Fragment = WE.vq(value);
                return;
            }
        }

    }
}
