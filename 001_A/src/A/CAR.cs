/*
 * Declares a plain EventHandler event SPE, a read-only flag EBR and a parameterless RBR method.
 */
using System;

namespace A {
	internal interface CAR {
	event EventHandler SPE;bool EBR {
	get;
	}void RBR();
	}
}
