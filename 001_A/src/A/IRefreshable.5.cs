/*
 * Marks a type that can be refreshed through one parameterless call.
 */
namespace A
{
    internal interface IRefreshable
    {
        void Refresh();
    }
}
