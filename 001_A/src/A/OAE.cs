/*
 * Two-member enum numbered 0 and 1.
 */
using Android.Content;
namespace A
{
    internal enum OAE
    {
        I, W
    }
}
