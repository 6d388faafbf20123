/*
 * Exposes a read-only flag RZR and a read-write flag QZR.
 */
namespace A {
	internal interface EGE {
	bool RZR {
	get;
	}bool QZR {
	get; set;
	}
	}
}
