/*
 * Exposes one settable CJE request of the same type parameter.
 */
namespace A
{
    internal interface EXL<H>
    {
        CJE<H> ISL
        {
            get;
            set;
        }
    }
}
