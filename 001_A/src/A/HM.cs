using System;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that copies of the framework in this folder call it by. Files whose
	/// hidden strings are HRV's: RE runs an action on the UI thread (Execute), navigates to an item id (NavigateTo) or
	/// checks the thread (CheckRunningOnUI); DE Display; QE makes an item's intent (CreateIntent), runs on the UI
	/// thread as a task (RunOnUiThreadAsync), posts with a delay (PostDelayed) or goes back (Back); ahc NavigateTo.
	/// Files whose hidden strings are XVA's: N Execute, jfc PreInitializeWidget, jfh NavigateTo, G StartActivity.
	/// </summary>
	internal static class HM
	{
		internal static Task QE(Action action)
		{
			return UIManager.RunOnUiThreadAsync(action);
		}
	}
}
