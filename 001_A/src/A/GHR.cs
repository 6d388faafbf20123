/*
 * Declares two members: R, which takes an ApplicationInfo, and a parameterless Q.
 */
using Pelvedor;

namespace A {
	internal interface GHR {
	void R(ApplicationInfo application);void Q();
	}
}
