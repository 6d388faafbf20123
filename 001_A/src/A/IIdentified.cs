/*
 * Exposes a read-only string identifier for objects that can be told apart.
 */
namespace A
{
    internal interface IIdentified
    {
        string Identifier { get; }
    }
}
