/*
 * Exposes a single settable TME property named I.
 */
using Android.Content;
namespace A
{
    internal interface JFE
    {
        TME I { get; set; }
    }
}
