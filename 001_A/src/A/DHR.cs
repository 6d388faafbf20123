/*
 * Declares Subscription members; X also has an overload that accepts any object.
 */
namespace A {
	internal interface DHR {
	void I(Pelvedor.Subscription item);void U(Pelvedor.Subscription item);bool X(Pelvedor.Subscription item);bool X(object item);void N();void V();
	}
}
