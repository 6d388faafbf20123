/*
 * Holds the constant key string "__url".
 */
namespace A
{
    internal static class OEO
    {
        internal const string H = "__url";
    }
}
