/*
 * Declares a single parameterless Refresh operation.
 */
namespace A
{
    interface IRefreshable
    {
        void Refresh();
    }
}
