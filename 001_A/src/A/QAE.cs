/*
 * Three-member enum whose default value is I.
 */
using Android.Hardware;

namespace A
{
    internal enum QAE
    {
        I,
        W,
        V
    }
}
