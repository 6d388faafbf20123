/*
 * IOverscrollView reports overscroll amounts and cancellations and can cancel the current
 * overscroll; IRefreshable exposes a single Refresh call.
 */
using System;

namespace Pelvedor.Controls.Interfaces
{
    internal interface IOverscrollView
    {
        event Action<int> OverScrolled;

        event Action OverScrollCanceled;

        void CancelCurrentOverscroll();
    }

    internal interface IRefreshable
    {
        void Refresh();
    }
}
