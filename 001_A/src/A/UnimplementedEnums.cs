/*
 * Two internal enums, each setting V to 1 and D to -1.
 */
using Android.Runtime;

namespace A
{
    internal enum ZYU { V = 1, D = -1 }
    internal enum YYU { V = 1, D = -1 }
}
