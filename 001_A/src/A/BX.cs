using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.UIManager under the names that copies of the framework in this folder give its members:
	/// H is the event raised when navigation gestures are switched on or off (OnNavigationGesturesChanged).
	/// f_ is AllowRotation, e_ FullScreen, g_ NavigationGesturesEnabled, N the back-pressed handlers
	/// (OnBackPressedAction) and C the keyboard event (OnKeyboardChanged).
	/// </summary>
	internal static class BX
	{
		internal static event Action<bool> H
		{
			add { UIManager.OnNavigationGesturesChanged += value; }
			remove { UIManager.OnNavigationGesturesChanged -= value; }
		}
	
		internal static bool f_
		{
			get { return UIManager.AllowRotation; }
			set { UIManager.AllowRotation = value; }
		}

		internal static bool e_
		{
			get { return UIManager.FullScreen; }
			set { UIManager.FullScreen = value; }
		}

		internal static bool g_
		{
			get { return UIManager.NavigationGesturesEnabled; }
			set { UIManager.NavigationGesturesEnabled = value; }
		}

		internal static event Func<bool> N
		{
			add { UIManager.OnBackPressedAction += value; }
			remove { UIManager.OnBackPressedAction -= value; }
		}

		internal static event EventHandler<UIManager.KeyboardChangedEventArgs> C
		{
			add { UIManager.OnKeyboardChanged += value; }
			remove { UIManager.OnKeyboardChanged -= value; }
		}
	}
}
