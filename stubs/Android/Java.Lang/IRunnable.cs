// Stand-in for Mono.Android's Java.Lang.IRunnable: a piece of work to run.
using Android.Runtime;

namespace Java.Lang
{
	public partial interface IRunnable : IJavaObject
	{
		void Run();
	}
}
