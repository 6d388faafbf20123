/*
 * Provides a FrameLayout that keeps an ordered list of ViewGroup pages and places them into a
 * container view, plus a flip transition that configures rotation animators for moving forward and
 * backward. Add builds a full-size FrameLayout when no view is given, passes it with the list and
 * index to WG.Q, and adds the result to Container at that same index. Range collects the tail of
 * the list into a new list. FlipTransition's setup methods share Duration, and each incoming
 * rotation is delayed by it so it starts only after the outgoing rotation ends.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Pelvedor;

namespace A
{
	internal sealed partial class StackedViewLayout : Android.Widget.FrameLayout, QCN
		{

			#region Fields

			/// <summary>
			/// Parent that receives the page views; the context constructors set it to this layout
			/// itself unless a separate ViewGroup is passed in.
			/// </summary>
			private global::Android.Views.ViewGroup container;
			private int currentIndex;
			/// <summary>
			/// Pages in order; Count reports its size, and Add and Range index into it.
			/// </summary>
			private System.Collections.Generic.List<global::Android.Views.ViewGroup> items = new List<ViewGroup>();

			#endregion


			#region Constructors

			/// <summary>
			/// Used when the runtime wraps an existing Java object; unlike the other constructors
			/// it sets neither Container nor CurrentIndex, so they stay null and 0 instead of this
			/// and -1.
			/// </summary>
			public StackedViewLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			public StackedViewLayout(Context context) : base(context, (IAttributeSet)null)
			{
				Container = this;
				CurrentIndex = -1;
			}

			public StackedViewLayout(Context context, IAttributeSet attrs) : base(context, attrs)
			{
				Container = this;
				CurrentIndex = -1;
			}

			/// <summary>
			/// Lets the pages be placed into another ViewGroup instead of into this layout.
			/// </summary>
			public StackedViewLayout(Context context, global::Android.Views.ViewGroup container) : base(context, (IAttributeSet)null)
			{
				Container = container;
				CurrentIndex = -1;
			}

			#endregion


			#region Events

			internal event EventHandler<DataEventArgs<int>> CurrentIndexChanging;

			internal event EventHandler<DataEventArgs<int>> CurrentIndexChanged;

			#endregion


			#region Properties

			public global::Android.Views.ViewGroup Container
			{ get { return container; } set { container = value; } }

			public int CurrentIndex
			{ get { return currentIndex; } set { currentIndex = value; } }

			public int Count
			{ get { return items.Count; } }

			#endregion
			#region Functions



			#region Methods

			/// <summary>
			/// Add a view at the specific index, add a generated empty view if the view provided is null
			/// </summary>
			/// <param name="view"></param>
			/// <param name="index"></param>
			/// <returns></returns>
			public global::Android.Views.ViewGroup Add(global::Android.Views.ViewGroup view = null, int index = -1)
			{
				// An index of -1 means append: with three pages it becomes 3. Any other index is
				// passed to WG.Q together with the bounds 0 and items.Count.
				index = (index == -1)
					        ? items.Count
					        : WG.Q<int>(index, 0, items.Count, WG.QG.Q);
				// A null argument is replaced by an empty FrameLayout that fills its parent and
				// gets a generated id, so a call with no view still yields a real page.
				if (view == null){
					view = new global::Android.Widget.FrameLayout(Context);
					view.LayoutParameters = new global::Android.Widget.FrameLayout.LayoutParams(
						global::Android.Views.ViewGroup.LayoutParams.MatchParent,
						global::Android.Views.ViewGroup.LayoutParams.MatchParent);
					AndroidExtensions.GenerateId(view, false);
				}
				// The same index is used for the call on items and for AddTo on Container;
				// whatever AddTo returns is what Add returns.
				return WG.Q<ViewGroup>(items, index, view, true)
					        .AddTo(Container, index);
			}


			/// <summary>
			/// Get a sublist (cloned) of the views
			/// </summary>
			/// <param name="startIndex"></param>
			/// <returns></returns>
			public System.Collections.Generic.List<global::Android.Views.ViewGroup> Range(int startIndex)
			{
						var result = new List<ViewGroup>();

						// WG.T walks items from startIndex with int.MaxValue as the end bound; the
						// lambda ignores the item it receives and adds C(index) instead. The
						// returned list is new, so changing it does not change items.
						WG.T<ViewGroup>(items, (index, item) => result.Add(C(index)), startIndex, int.MaxValue);
						return result;
			}

			#endregion
			#endregion
		}
	#region Transformations
	internal sealed partial class FlipTransition:KCN
		{

			#region Fields

			/// <summary>
			/// Length in milliseconds of each rotation, and also the start delay of each incoming
			/// rotation; it is set only by the constructor.
			/// </summary>
			private int duration;
			private global::Com.NineOldAndroids.Animations.Animator forwardIn;
			private global::Com.NineOldAndroids.Animations.Animator forwardOut;
			private global::Com.NineOldAndroids.Animations.Animator backwardIn;
			private global::Com.NineOldAndroids.Animations.Animator backwardOut;

			#endregion


			#region Constructors

			/// <summary>
			/// With the default 250, an outgoing rotation runs from 0 to 250 ms and the delayed
			/// incoming one from 250 to 500 ms, so a full flip takes 500 ms.
			/// </summary>
			internal FlipTransition(int duration = 250)
			{
				Duration = duration;
				X();
			}

			#endregion


			#region Properties

			/// <summary>
			/// Gets or sets the duration.
			/// </summary>
			public int Duration
			{ get { return duration; } private set { duration = value;} }

			public global::Com.NineOldAndroids.Animations.Animator ForwardIn
			{ get { return forwardIn; } private set { forwardIn = value;} }

			public global::Com.NineOldAndroids.Animations.Animator ForwardOut
			{ get { return forwardOut; } private set { forwardOut = value;} }

			public global::Com.NineOldAndroids.Animations.Animator BackwardIn
			{ get { return backwardIn; } private set { backwardIn = value;} }

			public global::Com.NineOldAndroids.Animations.Animator BackwardOut
			{ get { return backwardOut; } private set { backwardOut = value;} }

			#endregion
			#region Functions



			#region Methods

			/// <summary>
			/// Forward incoming side: rotates from -90 to 0 while decelerating, and starts only
			/// after a delay of Duration, which is when the forward outgoing rotation reaches 90.
			/// </summary>
			private void SetupForwardIn(global::Com.NineOldAndroids.Animations.ObjectAnimator animator)
			{
				// All four setup methods animate the same property, read through OJK.N with one
				// shared argument.
				animator.PropertyName = OJK.N(230557);
				animator.SetFloatValues(-90, 0);
				animator.SetDuration(Duration);
				animator.SetInterpolator(new global::Android.Views.Animations.DecelerateInterpolator());
				animator.StartDelay = Duration;
			}


			/// <summary>
			/// Forward outgoing side: rotates from 0 to 90 while accelerating, with no delay.
			/// Together with SetupForwardIn, the turn continues in one direction.
			/// </summary>
			private void SetupForwardOut(global::Com.NineOldAndroids.Animations.ObjectAnimator animator)
			{
				animator.PropertyName = OJK.N(230557);
				animator.SetFloatValues(0, 90);
				animator.SetDuration(Duration);
				animator.SetInterpolator(new global::Android.Views.Animations.AccelerateInterpolator());
			}


			/// <summary>
			/// Mirror of SetupForwardIn for going back: the incoming view enters from 90 down to 0.
			/// </summary>
			private void SetupBackwardIn(global::Com.NineOldAndroids.Animations.ObjectAnimator animator)
			{
				animator.PropertyName = OJK.N(230557);
				animator.SetFloatValues(90, 0);
				animator.SetDuration(Duration);
				animator.SetInterpolator(new global::Android.Views.Animations.DecelerateInterpolator());
				animator.StartDelay = Duration;
			}


			/// <summary>
			/// Mirror of SetupForwardOut: the view leaves from 0 to -90, so a backward flip turns
			/// the opposite way.
			/// </summary>
			private void SetupBackwardOut(global::Com.NineOldAndroids.Animations.ObjectAnimator animator)
			{
				animator.PropertyName = OJK.N(230557);
				animator.SetFloatValues(0, -90);
				animator.SetDuration(Duration);
				animator.SetInterpolator(new global::Android.Views.Animations.AccelerateInterpolator());
			}

			#endregion
			#endregion
		}

	#endregion
}
