/*
 * Two-member enum; unset values are I, which is 0.
 */
using Java.Util;
namespace A
{
    internal enum MAE
    {
        I,
        W
    }
}
