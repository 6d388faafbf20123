/*
 * Holds the list of T0 that VQK fills when parsing and reads back.
 */
namespace A {
	using System.Collections.Generic;

	internal sealed class OIK<T0> {
		internal System.Collections.Generic.List<T0> Data {
			get;
			set;
		}
	}
}
