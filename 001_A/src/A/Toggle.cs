/*
 * Two-state switch in which Off is 0 and the default.
 */
namespace A
{
    enum Toggle
    {
        Off,
        On,
    }
}
