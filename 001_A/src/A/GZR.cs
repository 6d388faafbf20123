/*
 * Values are explicit and gapped, so no member is 0, and a default GZR, which is 0, matches none
 * of them.
 */
namespace A {
	internal enum GZR {
	R=1,Q=3,T=5,Y=6,Z=13,G=15,D=16,O=17,C=18
	}
}
