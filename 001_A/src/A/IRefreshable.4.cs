/*
 * Declares one parameterless Refresh method with no return value.
 */
namespace A
{
    using CLU;

    internal interface IRefreshable
    {
        void Refresh();
    }
}
