/*
 * Declares one parameterless void method; with no modifier, the interface is internal.
 */
namespace A
{
    interface IEventUnwirable
    {
        void DoUnwireEvents();
    }
}
