/*
 * Enum whose members are -1 and 1; having no zero member, default(DIE) is not a named value.
 */
namespace A
{
    internal enum DIE
    {
        H = -1,
        O = 1
    }
}
