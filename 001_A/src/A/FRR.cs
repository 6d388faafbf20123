/*
 * Value type of eight internal fields: three strings, a byte, two ints and two bools.
 */
namespace A {
	internal struct FRR {
	internal string R;internal byte Q;internal int T;internal string Y;internal int Z;internal bool G;internal bool D;internal string O;
	}
}
