/*
 * Delegate that turns one value of type C into a byte array.
 */
namespace A{
	internal delegate byte[] BWC<C>(C input);
}
