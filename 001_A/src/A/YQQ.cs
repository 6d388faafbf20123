/*
 * Holds one navigation setup in static state and exposes it through static calls. Initialize must
 * run first. It records the activity, finds the root container view and builds an LQQ when
 * animations are given. It then wraps the root in a GQQ and hands it to a CQQ navigator with the
 * activity's support fragment manager. Navigate and GoBack forward to that navigator. The loader
 * members reach the root activity as an IActivityLoader through EBQ.Z.
 */
namespace A
{
    using Android.Support.V4.App;

    using Pelvedor;

    using Pelvedor.Core.Navigation;
    using Android.Views;
    using Pelvedor.Core.Extensibility;
    using Android.Content;

    internal sealed class YQQ
    {
        /// <summary>
        /// These fields are shared by all callers, and another call to Initialize replaces them.
        /// </summary>
        private static ViewGroup rootView;
        private static LQQ animator;

        private static QQQ navigator;

        static FragmentActivity navigationRoot;

        internal static FragmentActivity NavigationRoot
        {
            get
            {
                return navigationRoot;
            }
            private set
            {
                navigationRoot = value;
            }
        }

        internal static FragmentManager SupportFragmentManager
        {
            get
            {
                // Usable only after Initialize has set NavigationRoot.
                return NavigationRoot.SupportFragmentManager;
            }
        }

        static bool isHomeButtonEnabled;

        internal static bool IsHomeButtonEnabled
        {
            get
            {
                return isHomeButtonEnabled;
            }
            set
            {
                isHomeButtonEnabled = value;
            }
        }

        internal static BQQ Animations
        {
            set { }
        }

        internal static void Initialize(FragmentActivity activity, int containerId = -1, BQQ animations = null)
        {
            NavigationRoot = activity;

            // A containerId of -1 selects a fixed fallback resource id.
            rootView = activity.FindViewById<ViewGroup>((containerId != -1) ? containerId : 16908290);
            // Without animations the navigator gets a null animator and takes the plain QQQ path
            // for every navigation.
            animator = (animations != null) ? new LQQ(animations) : null;
            // These id strings are the same values as LQQ's key constants.
            navigator = new CQQ(new GQQ(NavigationRoot, rootView), SupportFragmentManager, animator, "forward_animation", "backward_animation");
        }

        internal static void Navigate(Fragment fragment, int index, int enterAnimation = -1, int exitAnimation = -1, string tag = null)
        {
            navigator.U(fragment, index, enterAnimation, exitAnimation, false, tag);
        }

        internal static void Navigate(Intent intent, int index = -1, int enterAnimation = -1, string tag = null, bool option = false)
        {
            // The intent is wrapped in a TZQ built with the support fragment manager, so the
            // navigator can handle it like a fragment.
            navigator.U(new TZQ(intent, SupportFragmentManager), index, enterAnimation, option, tag);
        }

        internal static void Navigate(Fragment fragment, int index = -1, int enterAnimation = -1, string tag = null, bool option = false)
        {
            navigator.U(fragment, index, enterAnimation, option, tag);
        }

        internal static bool GoBack()
        {
            return navigator.O();
        }

        internal static ActivityLoader ActivityLoader
        {
            get
            {
                // The root activity goes to EBQ.Z with a selector that reads ActivityLoader
                // through IActivityLoader.
                return EBQ.Z<IActivityLoader, ActivityLoader>(NavigationRoot, loader => loader.ActivityLoader);
            }
        }

        internal static BackgroundActivity LoadActivity(Intent intent)
        {
            // The intent is loaded through the same activity loader, with null as the second
            // argument.
            return EBQ.Z<IActivityLoader, BackgroundActivity>(NavigationRoot, loader => loader.ActivityLoader.Load(intent, null));
        }
    }
}
