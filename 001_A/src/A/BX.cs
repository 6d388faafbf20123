using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.UIManager under the names that copies of the framework in this folder give its members:
	/// IL with an action runs it on the main thread (Execute: inline when on it, as the framework's own copies
	/// of these screens call it), agy creates the screen fragment of an item
	/// (CreateForm), H is the event raised when navigation gestures are switched on or off
	/// (OnNavigationGesturesChanged). f_ is AllowRotation, e_ FullScreen, g_ NavigationGesturesEnabled, N the
	/// back-pressed handlers (OnBackPressedAction), C the keyboard event (OnKeyboardChanged) and ahc NavigateTo
	/// with a destination string.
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
