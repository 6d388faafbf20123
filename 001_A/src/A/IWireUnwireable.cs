/*
 * Declares a single DoUnwireEvents operation.
 */
namespace A
{
    interface IWireUnwireable
    {
        void DoUnwireEvents();
    }
}
