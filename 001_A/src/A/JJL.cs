/*
 * Exposes one settable PML.
 */
namespace A
{
    internal interface JJL
    {
        PML H
        {
            get;
            set;
        }
    }
}
