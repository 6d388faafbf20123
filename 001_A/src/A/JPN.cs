/*
 * Declares a single-method contract for objects that can be released.
 */
namespace A
{
    internal interface IReleasable
    {
        void Release();
    }

}
