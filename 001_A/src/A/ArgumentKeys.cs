/*
 * Defines one internal string constant, shared as a lookup key.
 */
namespace A
{
    internal static class ArgumentKeys
    {
        internal const string Url = "__url";
    }
}
