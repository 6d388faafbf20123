/*
 * Declares one parameterless Refresh method that returns nothing.
 */
namespace A
{
    interface ZCF
    {
        void Refresh();
    }
}
