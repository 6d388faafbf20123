using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Item list whose elements must derive from GTJ.
    /// </summary>
    [GKO(AllMembers = true)]
    internal interface LTJ<TItem> where TItem : IGalleryItem
    {
        List<TItem> NH
        {
            get;
        }

        void YN();
        event KIJ HP;
        event OIJ MP;
    }
}
