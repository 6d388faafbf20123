/*
 * Lifecycle states from None, which is 0 and the default, to Done.
 */
namespace A
{
    enum Status
    {
        None,
        Pending,
        Active,
        Done,
    }
}
