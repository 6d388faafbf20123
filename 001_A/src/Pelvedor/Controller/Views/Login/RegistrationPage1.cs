/*
 * Login page whose static hook sets a reply item's controller type to the registration controller
 * and returns that same item.
 */
namespace Pelvedor.Controller.Views.Login
{
    [HomePage("Login")]
    internal sealed class RegistrationPage1 : BasePage
    {
        public RegistrationPage1()
        {
        }
        /// <summary>
        /// The Android runtime uses this handle-and-ownership constructor to wrap an existing Java
        /// instance.
        /// </summary>
        public RegistrationPage1(System.IntPtr r, global::Android.Runtime.JniHandleOwnership j) : base(r, j)
        {}

        internal static IReplyItem PreInitializeWidget(IReplyItem item)
        {
            item.ControllerType = typeof(RegistrationController);
            return item;
        }
    }
}
