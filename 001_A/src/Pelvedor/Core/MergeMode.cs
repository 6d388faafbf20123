/*
 * Merge modes; None is zero, so an unset field reads as None.
 */
namespace Pelvedor.Core
{
    internal enum MergeMode
    {
        None = 0,
        Append = 1,
        Replace = 2
    }
}
