/*
 * QXA is a callback taking one object, used by the DP events of JCA and CLA.
 */
namespace A
{
	internal delegate void QXA(object ex);
}
