/*
 * Int enum with I = -1 and W = 1, so (int)EOW.I * 5 gives -5.
 */
namespace A
{
    internal enum EOW : int { I = -1, W = 1 }
}
