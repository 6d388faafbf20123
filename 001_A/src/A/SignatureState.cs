/*
 * States of a signature: empty, being drawn or signed.
 */
namespace A
{
    enum SignatureState
    {
        Empty,
        Drawing,
        Signed
    }
}
