// Stand-in for Mono.Android's Java.Lang.IRunnable (minimal, for the view stand-in; the owner's file replaces it).
using Android.Runtime;

namespace Java.Lang
{
	public partial interface IRunnable : IJavaObject
	{
		void Run();
	}
}
