/*
 * Single-method contract that accepts one item of type C through XEB.
 */
namespace A{
	internal interface TAC<C>
	{
		void XEB(C item);
	}
}
