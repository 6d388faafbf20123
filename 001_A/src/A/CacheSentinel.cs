/*
 * Declares an empty sealed class with no members or behaviour here.
 */
namespace A
{
    sealed class CacheSentinel
    {
    }
}
