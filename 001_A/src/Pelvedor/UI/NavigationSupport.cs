/*
 * Gives the app one static navigation entry point bound to a single activity: Initialize stores
 * the activity, finds its fragment container and builds a FragmentsManager, and the Display,
 * DisplayAt and PopOut calls then forward to that manager. FragmentsManager extends the
 * history-based wrapper so that, when an animation wrapper is present, displays and pops start
 * named animations, and the wrapper's incoming and outgoing callbacks do the attaching and
 * detaching. AnimationWrapper registers forward and backward animation sets under fixed IDs and
 * holds back its data until an animatable fragment has a view.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor.Core.Navigation;
using Object = Java.Lang.Object;

namespace Pelvedor.UI
{
    /// <summary>
    /// Provides common navigation support to activities and containing direclty fragment manager.
    /// </summary>
    sealed class NavigationSupport
    {
        /// <summary>
        /// All navigation state is static and set by Initialize, which has to run before any other
        /// member, since each of them reads these fields or NavigationRoot.
        /// </summary>
        static FragmentActivity _activity;
        static bool _isHomeButtonEnabled;
        static ViewGroup _fragmentsContainer;
        static AnimationWrapper _animations;
        static FragmentTransactionWrapper _fragmentsManager;

        internal static FragmentActivity NavigationRoot
        {
            get => _activity;
            private set { _activity = value; }
        }

        internal static FragmentManager Manager
        {
            get
            {
                return NavigationRoot.SupportFragmentManager;
            }
        }

        internal static bool IsHomeButtonEnabled
        {
            get => _isHomeButtonEnabled;
            set
            {
                _isHomeButtonEnabled = value;
            }
        }

        internal static FragmentAnimationsSet Animations
        {
            set
            {
            }
        }

        internal static ActivityLoader ActivityLoader => NavigationRoot.Let<IActivityLoader, ActivityLoader>(d => d.ActivityLoader);

        internal static void Initialize(FragmentActivity activity, int containerId = -1, FragmentAnimationsSet animations = null)
        {
            NavigationRoot = activity;

            // A containerId of -1 selects the activity's root content view.
            _fragmentsContainer = activity.FindViewById<ViewGroup>(containerId == -1 ? global::Android.Resource.Id.Content : containerId);
            // Without animations the manager gets a null delegate and displays fragments directly
            // through the base wrapper.
            _animations = animations == null ? null : new AnimationWrapper(animations);
            // The IDs passed here equal AnimationWrapper's constants, so they name the same sets
            // AssignAnimations registered.
            _fragmentsManager = new FragmentsManager(new FragmentsContainer(NavigationRoot, _fragmentsContainer), Manager, _animations, "forward_animation", "backward_animation");
        }

        internal static void DisplayAt(Fragment fragment, int index, int animationIn = -1, int animationOut = -1, string tag = null)
        {            
            // Never adds to the back stack, unlike the two Display overloads.
            _fragmentsManager.Display(fragment, index, animationIn, animationOut, false, tag);
        }

        internal static void Display(Intent intent, int animationIn = -1, int animationOut = -1, string tag = null, bool addToBackStack = false)
        {            
            // The intent is wrapped in an ExternalActivityFragment, so an external activity takes
            // a slot in the same history and is stacked like any fragment.
            _fragmentsManager.DisplayAsStack(new ExternalActivityFragment(intent, ActivityLoader), animationIn, animationOut, addToBackStack, tag);
        }

        internal static void Display(global::Android.Support.V4.App.Fragment fragment, int animationIn = -1, int animationOut = -1, string tag = null, bool addToBackStack = false)
        {
            _fragmentsManager.DisplayAsStack(fragment, animationIn, animationOut, addToBackStack, tag);
        }

        /// <summary>
        /// Initiates the back navigation (pop) event
        /// </summary>
        internal static bool PopOut()
        {
            // Returns false at the first slot and true otherwise, including when a backward
            // animation has only been started.
            return _fragmentsManager.PopFragment();
        }

        internal static BackgroundActivity StartActivityForResult(Intent intent)
        {
            return NavigationRoot.Let<IActivityLoader, BackgroundActivity>(d => d.ActivityLoader.Load(intent));
        }
    }

    sealed class FragmentsManager : FragmentTransactionWrapper
    {
        #region privates
        /// <summary>
        /// Compared with the sending wrapper's AnimationId to tell forward from backward animations
        /// in the outgoing handler.
        /// </summary>
        string _forwardAnimationId, _backwardAnimationId;
        BaseAnimationWrapper<Fragment> _animationViewDelegate;
        #endregion

        #region constructors
        public FragmentsManager(FragmentsContainer container, FragmentManager manager, BaseAnimationWrapper<Fragment> animationViewDelegate = null, string forwardAnimationId = "forward_animation", string backwardAnimationId = "backward_animation") : base(container, manager)
        {
            ForwardAnimationId = forwardAnimationId;
            BackwardAnimationId = backwardAnimationId;

            AnimationViewDelegate = animationViewDelegate;
        }
        #endregion

        #region properties
        /// <summary>
        /// Animation Id for performing forward animation operations.
        /// </summary>
        internal string ForwardAnimationId
        {
            get { return _forwardAnimationId; }
            set { _forwardAnimationId = value; }
        }

        /// <summary>
        /// Animation Id for performing backward animation operations.
        /// </summary>
        internal string BackwardAnimationId
        {
            get { return _backwardAnimationId; }
            set { _backwardAnimationId = value; }
        }

        /// <summary>
        /// Animation delegate to get view for any particular animation operation.
        /// </summary>
        internal BaseAnimationWrapper<Fragment> AnimationViewDelegate
        {
            get { return _animationViewDelegate; }
            set {
                // Unhooks the previous wrapper before hooking the new one, so a replaced wrapper
                // no longer drives this manager's history; assigning null brings back plain
                // displays without animation.
                if (_animationViewDelegate != null)
                {
                    _animationViewDelegate.IncomingData -= OnArrivingForwardIncomingStarted;
                    _animationViewDelegate.OutgoingData -= OnArrivingForwardOutgoingStarted;
                    _animationViewDelegate.AnimationViewDelegate = null;
                }
                _animationViewDelegate = value;
                if (_animationViewDelegate != null)
                {
                    _animationViewDelegate.IncomingData += OnArrivingForwardIncomingStarted;
                    _animationViewDelegate.OutgoingData += OnArrivingForwardOutgoingStarted;
                    // The wrapper gets GetView as its way to find the container view for a
                    // fragment it animates.
                    _animationViewDelegate.AnimationViewDelegate = GetView;
                }
            }
        }
        #endregion

        #region animation events
        void OnArrivingForwardIncomingStarted(object sender, DataEventArgs<Fragment> dataEventArgs)
        {
            // Runs when the incoming side of an animation starts: shows the fragment using the
            // history item recorded for it in Display, keeping that item's index, animations and
            // tag.
            DisplayAt(RetrieveFrament(dataEventArgs.Data));
        }

        void OnArrivingForwardOutgoingStarted(object sender, DataEventArgs<Fragment> dataEventArgs)
        {
            // A forward animation detaches the outgoing fragment itself; any other animation ID
            // goes through DetachByIndex with the fragment's history position.
            if (sender.Let<BaseAnimationWrapper<global::Android.Support.V4.App.Fragment>, bool>(AnimationIdIsForward))
            {
                Detach(dataEventArgs.Data);
            }
            else
            {
                DetachByIndex(dataEventArgs.Data);
            }
        }
        #endregion

        #region overrides
        public override void Display(Fragment fragment, int index, int animationIn = -1, int animationOut = -1, bool addToBackStack = false, string tag = null)
        {
            Utils.Throw(fragment, nameof(fragment));

            // With an animation wrapper, the fragment is only recorded in the history here, if not
            // there already, and the forward animation starts with the current Count; the display
            // itself happens in OnArrivingForwardIncomingStarted. On this path StartNew and the
            // detach of the current fragment from the base Display do not run.
            if (_animationViewDelegate != null)
            {
                if (RetrieveFrament(fragment) == null)
                {
                    var historyItem = Utils.GetOrAddCustom(_history, index, new HistoryItem(fragment, index, animationIn, animationOut, addToBackStack, tag), true);
                }
                _animationViewDelegate.Begin(ForwardAnimationId, fragment, Count);
            }
            else
            {
                base.Display(fragment, index, animationIn, animationOut, addToBackStack, tag);
            }
        }

        public override bool PopFragment()
        {
            if (_animationViewDelegate != null && CurrentIndex != 0)
            {
                // Starts the backward animation with the fragment one slot below the current one;
                // the pop finishes in the animation callbacks, and true is returned at once.
                _animationViewDelegate.Begin(BackwardAnimationId, GetFragmentByIndex(CurrentIndex - 1), Count);
                return true;
            }

            return base.PopFragment();
        }
        #endregion

        #region private methods
        global::Android.Views.View GetView(Fragment fragment)
        {
            // The fragment has to be in the history, since its recorded Index picks the container
            // view and RetrieveFrament returns null otherwise.
            return FragmentsContainer.Resolve(RetrieveFrament(fragment).Index);
        }

        bool AnimationIdIsForward(BaseAnimationWrapper<global::Android.Support.V4.App.Fragment> sender)
        {
            return sender.AnimationId == ForwardAnimationId;
        }
        #endregion
    }

    sealed class AnimationWrapper : BaseAnimationWrapper<Fragment>
    {
        /// <summary>
        /// The same strings as FragmentsManager's default IDs, which its AnimationIdIsForward check
        /// compares against.
        /// </summary>
        internal const string ForwardAnimationId = "forward_animation";
        internal const string BackwardAnimationId = "backward_animation";

        /// <summary>
        /// Constructor for the Xamarin.Android runtime to wrap an existing Java-side instance from
        /// a JNI handle.
        /// </summary>
        internal AnimationWrapper(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        internal AnimationWrapper()
        {
        }

        /// <summary>
        /// Initializes using forward and backward animation sets.
        /// </summary>
        /// <param name="forwardBackwardAnimations">Animation configuration for both forward and backward sets.</param>
        internal AnimationWrapper(FragmentAnimationsSet forwardBackwardAnimations)
        {            
            AssignAnimations(forwardBackwardAnimations);
        }

        protected override void EmitData()
        {
            // An animatable fragment whose view does not exist yet cannot be animated, so emitting
            // waits for its OnSetContentViewComplete; any other data, or a fragment that already
            // has a view, is emitted at once.
            var fragment = Data as ForwardBackAnimatableFragment;
            if (fragment != null && fragment.View == null)
            {
                fragment.OnSetContentViewComplete += FragmentOnSetContentViewComplete;
            }
            else
            {
                base.EmitData();
            }
        }

        /// <summary>
        /// Unsubscribes itself first so the data is emitted only once per deferral, then emits
        /// through the base class.
        /// </summary>
        void FragmentOnSetContentViewComplete(object sender, EventArgs eventArgs)
        {
            (sender as ForwardBackAnimatableFragment).OnSetContentViewComplete -= FragmentOnSetContentViewComplete;
            base.EmitData();
        }

        internal void AssignAnimations(FragmentAnimationsSet forwardBackwardAnimations)
        {
            // Rejects a null set, then registers the forward in/out pair and the backward in/out
            // pair under their IDs.
            Utils.Throw(forwardBackwardAnimations, nameof(forwardBackwardAnimations));
            AssignAnimationsSet(ForwardAnimationId, new AnimationSet(forwardBackwardAnimations.ForwardIn, forwardBackwardAnimations.ForwardOut));
            AssignAnimationsSet(BackwardAnimationId, new AnimationSet(forwardBackwardAnimations.BackwardIn, forwardBackwardAnimations.BackwardOut));
        }
    }
}
