/*
 * Event handler delegate that receives one MQJ argument and returns nothing.
 */
namespace A
{
    using CLU;

    internal delegate void RequestEventHandler(MQJ e);
}
