/*
 * Declares two delegates: one takes an object and a data request, and one maps object input to a
 * generic result.
 */
namespace A {
	internal delegate void ZFI(object exceptionObject, Pelvedor.IDataRequest request);
	internal delegate I ZGI<I>(object input);
}
