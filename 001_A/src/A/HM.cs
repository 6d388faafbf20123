using System;
using System.Threading.Tasks;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the name that copies of the framework in this folder call it by. Files whose
	/// hidden strings are HRV's: QE runs on the UI thread as a task (RunOnUiThreadAsync).
	/// </summary>
	internal static class HM
	{
		internal static Task QE(Action action)
		{
			return UIManager.RunOnUiThreadAsync(action);
		}
	}
}
