/*
 * Delegate that takes a fallback O and a request and returns an O.
 */
namespace A
{
    internal delegate O ZTE<H, O>(O fallback, CJE<H> request);
}
