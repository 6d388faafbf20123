/*
 * Mutable value type of eight internal fields: three strings, a byte, two ints and two bools.
 */
namespace A
{
	internal struct LHA
	{
		internal string H;
		internal byte fwv;
		internal int fww;
		internal string Y;
		internal int fwx;
		internal bool fwy;
		internal bool fwz;
		internal string V;
	}
}
