/*
 * Compares two objects through the first one's Equals override.
 */
namespace A
{
    internal static class ObjectEquality
    {
        internal static bool AreEqual(object first, object second)
        {
            return first.Equals(second);
        }
    }
}
