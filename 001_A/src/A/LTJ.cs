/*
 * Generic contract over gallery items that exposes a list NH, a parameterless YN, and two events
 * for data-changed and failure handlers.
 */
using System.Collections.Generic;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal interface LTJ<TItem> where TItem : IGalleryItem
    {
        List<TItem> NH
        {
            get;
        }

        void YN();
        event A.DataChangedHandler HP;
        event A.FailedHandler MP;
    }
}
