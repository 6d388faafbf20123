/*
 * Delegate that receives a PRE as its sender.
 */
namespace A
{
    internal delegate void MRE(PRE sender);
}
