using System;
using System.Reflection;

namespace Pelvedor
{
	/// <summary>
	/// Controller implementation for the Login widget.
	/// </summary>
	[WidgetAttribute("Login")]
	class LoginController : WidgetBase
	{
		public LoginController ()
		{
		}
		
		/// <summary>
		/// Constructor used by the Android runtime when it wraps an existing Java object.
		/// </summary>
		public LoginController (IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base (ptr, owner) 
		{
		}

		/// <summary>
		/// Found by name through reflection, so the name must not be renamed.
		/// </summary>
		[Obfuscation (Exclude = true)]
		internal static ApplicationItem PreInitializeWidget (ApplicationItem item)
		{
            // The Login widget redirects to the user login controller, whose pre-initialization runs too.
            item.ControllerType = typeof (Pelvedor.Widgets.Login.UserLoginController);
            Pelvedor.Widgets.Login.UserLoginController.PreInitializeWidget (item);
			return item;
		}
	}
}
