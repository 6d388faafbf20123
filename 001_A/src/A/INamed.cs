/*
 * Contract for anything that exposes a read-only string Name.
 */
namespace A
{
    interface INamed
    {
        string Name { get; }
    }
}
