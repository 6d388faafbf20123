/*
 * Int enum with I = 1 and W = -1, the same values as EQV.
 */
namespace A
{
    internal enum GSV : int { I = 1, W = -1 }
}
