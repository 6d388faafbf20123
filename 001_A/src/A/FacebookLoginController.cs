/*
 * Login controller that can be built directly or from an Android JNI handle. Its
 * pre-initialization step redirects a widget item to the Facebook login button controller.
 */
using System;

namespace A
{
    /// <summary>
    /// einfache facebook-login-Schaltfläche
    /// </summary>
    [Controller("Login")]
    sealed class FacebookLoginController : ControllerBase
    {
        public FacebookLoginController()
        {
        }

        public FacebookLoginController(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Mutates and returns the same item, so a null item throws.
        /// </summary>
        internal static DataItem PreInitializeWidget(DataItem item)
        {
            item.ControllerType = typeof(FacebookLoginButtonController);

            return item;
        }
    }
}
