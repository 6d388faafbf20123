/*
 * Declares one method, QWL, which takes an H.
 */
namespace A
{
    internal interface VRE<H>
    {
        void QWL(H p0);
    }
}
