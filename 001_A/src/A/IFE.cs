/*
 * Exposes a read-only flag RKW and a settable flag DKW.
 */
namespace A {
	internal interface IFE {
		bool RKW { get; }
		bool DKW { get; set; }
	}
}
