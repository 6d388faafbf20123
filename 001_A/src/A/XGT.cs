/*
 * Declares a delegate named KGTHandler, not XGT, which takes one KGT and returns nothing.
 */
namespace A
{
    internal delegate void KGTHandler(KGT e);
}
