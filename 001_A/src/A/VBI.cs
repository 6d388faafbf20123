/*
 * Mutable value type of eight internal fields: three strings, a byte, two ints and two bools.
 */
namespace A
{
	internal struct VBI
	{
		internal string N;
		internal byte U;
		internal int I;
		internal string R;
		internal int Q;
		internal bool V;
		internal bool G;
		internal string D;
	}
}
