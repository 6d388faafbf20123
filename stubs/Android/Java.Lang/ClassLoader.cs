// Stand-in for Mono.Android's Java.Lang.ClassLoader: named in saved-state signatures only.
namespace Java.Lang
{
	public abstract partial class ClassLoader : Object
	{
	}
}
