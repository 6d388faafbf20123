/*
 * Declares index-based members; Q takes an FRR struct, and T takes an object array for an index.
 */
namespace A {
	internal interface IRR {
	void Q(int index,FRR value);void T(int index,object[] values);void Y();void Z();void G(string text);void D(int index);void O(int index);
	}
}
