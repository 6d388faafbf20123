/*
 * Three members with implicit values: C is 0, Z is 1 and H is 2.
 */
namespace A{
	internal enum CFZ
	{
		C,
		Z,
		H
	}
}
