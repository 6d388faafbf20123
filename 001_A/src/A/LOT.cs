/*
 * Declares a settable NDC property holding a DGT<T> that uses the interface's own T.
 */
namespace A
{
    interface LOT<T>
    {
        DGT<T> NDC { get; set; }
    }
}
