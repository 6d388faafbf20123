// Stand-in for Mono.Android's Java.Lang.Boolean: named in a using alias only.
namespace Java.Lang
{
	public sealed partial class Boolean : Object
	{
	}
}
