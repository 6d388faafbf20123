/*
 * Declares six members grouped as event handlers; T takes a property bag and D takes text.
 */
namespace A {
	internal interface AWR {
	#region PUBLIC_METHODS\(EVENT_HANDLERS\)
	void T(Pelvedor.PropertyBag value);void Y();void Z();void G();void D(string text);void O();
	#endregion
	}
}
