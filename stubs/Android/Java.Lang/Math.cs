// Stand-in for Mono.Android's Java.Lang.Math: named in using aliases only.
namespace Java.Lang
{
	public static partial class Math
	{
	}
}
