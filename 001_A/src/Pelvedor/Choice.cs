/*
 * Two-valued enumeration; First is 0 and so the default, Second is 1.
 */
namespace Pelvedor
{
    enum Choice
    {
        First,Second
    }
}
