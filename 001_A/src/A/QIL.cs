/*
 * Declares a single DoUnwireEvents method.
 */
namespace A
{
    internal interface QIL
    {
        void DoUnwireEvents ();
    }
}
