/*
 * Delegate that takes a file path and a request and returns an O.
 */
namespace A
{
    internal delegate O GTE<H, O>(string filepath, CJE<H> request);
}
