/*
 * Declares one member, R, which receives a CMSListContent.
 */
using Pelvedor;

namespace A {
	internal interface GRQ {
	void R(CMSListContent content);
	}
}
