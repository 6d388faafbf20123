using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/> under the names that copies of the framework in this folder call it by (the files whose
	/// hidden strings are IPC's): D finds a screen (GetReference); b_, c_, d_ the FullScreen,
	/// AllowRotation and NavigationGesturesEnabled flags.
	/// </summary>
	internal static class OE
	{
		internal static bool b_
		{
			get { return UIManager.FullScreen; }
			set { UIManager.FullScreen = value; }
		}

		internal static bool c_
		{
			get { return UIManager.AllowRotation; }
			set { UIManager.AllowRotation = value; }
		}

		internal static bool d_
		{
			get { return UIManager.NavigationGesturesEnabled; }
			set { UIManager.NavigationGesturesEnabled = value; }
		}

		internal static T D<T>(string id) where T : new()
		{
			return UIManager.GetReference<T>(id);
		}
	}
}
