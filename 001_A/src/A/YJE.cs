/*
 * Delegate that receives a QJE.
 */
namespace A
{
    internal delegate void YJE(QJE e);
}
