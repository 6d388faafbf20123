/*
 * Declares a generic delegate that takes a fallback and a request and returns the fallback's type.
 */
using System.Linq.Expressions;

namespace A {
	internal delegate V XGI<I, V>(V fallback, SFI<I> request);
}
