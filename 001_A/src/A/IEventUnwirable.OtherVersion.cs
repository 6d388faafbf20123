/*
 * Declares one parameterless method, DoUnwireEvents, with no return value.
 */
namespace A
{
    using CLU;

    internal interface IEventUnwirable
    {
        void DoUnwireEvents();
    }
}
