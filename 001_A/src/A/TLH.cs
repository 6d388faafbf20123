/*
 * Parameterless void delegate. GLH's WTH event uses it.
 */
namespace A
{
	internal delegate void TLH();
}
