/*
 * Kinds of side control: text or date.
 */
namespace A
{
    enum SideControlType { Text, Date }
}
