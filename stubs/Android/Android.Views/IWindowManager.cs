// Stand-in for Mono.Android's Android.Views.IWindowManager: adds windows (a root view each) to the screen.
namespace Android.Views
{
	public partial interface IWindowManager : IViewManager
	{
		Display DefaultDisplay { get; }

		void RemoveViewImmediate(View view);
	}
}
