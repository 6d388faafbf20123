using System;
using System.Linq;
using System.Collections.Generic;
using Android.OS;
using Com.NineOldAndroids.Animations;

namespace Pelvedor.Components.Animation
{
	/// <summary>
	/// A helper for managing animations of a View with a given name
	/// </summary>
	internal partial class AnimationController<T> : Java.Lang.Object, BAK<T>, Animator.IAnimatorListener where T : class
	{
		#region Constructors
		/// <summary>
		/// Used when the Android runtime wraps an existing Java instance; the handle and its
		/// ownership are passed to the base unchanged.
		/// </summary>
		internal AnimationController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		internal AnimationController()
		{
		}
		#endregion
		#region Events
		public event EventHandler<DataEventArgs<T>> AnimationStarted;

		public event EventHandler<DataEventArgs<T>> AnimationFinished;

		public event EventHandler<DataEventArgs<T>> AnimationCanceled;

		public event EventHandler<DataEventArgs<T>> AnimationHidden;

		public event EventHandler<DataEventArgs<T>> AnimationShown;
		#endregion
		#region Properties
		public Func<T, global::Android.Views.View> AnimationViewDelegate { get; set; }
		public string AnimationId { get; private set; }

		/// <summary>
		/// Data to be animated
		/// </summary>
		/// <value>The current data.</value>
		public T CurrentData
		{
			get
			{
				T data;
				// Gives null both when no data was ever set and when the referenced data has been
				// collected, so callers must handle null here.
				return CurrentDataWeak != null && CurrentDataWeak.TryGetTarget(out data) ? data : null;
			}
			// Only a weak reference is stored, so the caller must keep its own strong reference
			// for the data to survive until the animation ends.
			set { CurrentDataWeak = CurrentDataWeak.MakeWeak(value); }
		}

		/// <summary>
		/// Data to be refreshed after animation
		/// </summary>
		/// <value>The overridden data.</value>
		public T OverriddenData
		{
			get
			{
				T data;
				return OverriddenDataWeak != null && OverriddenDataWeak.TryGetTarget(out data) ? data : null;
			}
			set { OverriddenDataWeak = OverriddenDataWeak.MakeWeak(value); }
		}
		#endregion
		#region Methods
		/// <summary>
		/// Selects the animator schema registered for the given name.
		/// </summary>
		/// <param name="animationName">Animation name.</param>
		public void Setup(string animationName)
		{
			this.AnimationId = animationName;

			// Select the animation schema
			SelectedSchema = Animations.GetOrNull(AnimationId);
			// AnimationId is already overwritten when this throws. A schema must be registered
			// through Setup(name, schema) before it can be selected by name.
			if (SelectedSchema == null) throw new Exception(String.Format("Missing animation schema for id '{0}'", AnimationId));
		}

		/// <summary>
		/// Setups the specific animator schema.
		/// </summary>
		/// <param name="animationName">Animation name.</param>
		/// <param name="schema">Animator schema.</param>
		public void Setup(string animationName, AnimatorSchema schema)
		{
			// Apply listeners
			schema.Show = ApplyListeners(schema.Show);
			// The schema passed in is changed in place, since this controller is attached as
			// listener to its animators. Null animators stay null.
			schema.Hide = ApplyListeners(schema.Hide);

			// Map the animations
			Animations[animationName] = schema;
		}

		/// <summary>
		/// Applies the event listeners needed for animations
		/// </summary>
		/// <returns>The animation.</returns>
		/// <param name="animator">Animator.</param>
		protected virtual Animator ApplyListeners(Animator animator)
		{
			if (animator == null) return null;
			animator.AddListener(this);
			return animator;
		}

		/// <summary>
		/// Gets the current animator schema
		/// </summary>
		protected virtual AnimatorSchema CurrentAnimatorSchema
		{
			// Returns null when no schema is registered. A Dictionary keeps no defined order, so
			// "first" is not tied to registration order once entries are removed.
			get { return Animations.Values.FirstOrDefault(); }
		}

		/// <summary>
		/// Gets the current animator name
		/// </summary>
		protected virtual string CurrentAnimatorName
		{
			// Keys and Values of the same Dictionary enumerate in matching order, so this name
			// belongs to the schema returned by CurrentAnimatorSchema.
			get { return Animations.Keys.FirstOrDefault(); }
		}

		/// <summary>
		/// Gets the animated view.
		/// </summary>
		/// <returns>The animated view.</returns>
		/// <param name="data">Data.</param>
		protected virtual global::Android.Views.View GetAnimationView(T data)
		{
			if (data == null) return null;
			// The delegate's result wins. When it gives null, the data itself is used if it is a
			// View, otherwise null.
			return AnimationViewDelegate.ValueOrDefault(data) ?? data as global::Android.Views.View;
		}

		/// <summary>
		/// Start the animation for the given data, if any.
		/// </summary>
		public virtual void StartAnimation()
		{
			// Uses the weakly held data, so collected data arrives as null.
			StartAnimation(CurrentAnimatorName, CurrentData, OverriddenData);
		}

		/// <summary>
		/// Start the animation for the given data, if any.
		/// </summary>
		/// <param name="data">Data.</param>
		public virtual void StartAnimation(T data, T overridenData = null)
		{
			StartAnimation(CurrentAnimatorName, data, overridenData);
		}

		/// <summary>
		/// Start the animation for the given data, if any.
		/// </summary>
		/// <param name="data">Data.</param>
		public virtual void StartAnimation(string id, T data = null, T overridenData = null)
		{
			id.AssertNotNull("Missing animation id");

			// Data and id are stored before the event is raised, so handlers that read CurrentData
			// or AnimationId see the new values.
			CurrentData = data;
			OverriddenData = overridenData;
			AnimationId = id;

			// AnimationStarted is raised only for non-null data. Its args come from GetShownData,
			// which reads CurrentData at that moment.
			if (this.CurrentData != null) AnimationStarted.Emit(this, GetShownData);
			InitializeAnimation();
		}

		/// <summary>
		/// Initializes the animation.
		/// </summary>
		protected virtual void InitializeAnimation()
		{
			// Hide previous state, show new one
			Hide(default(T), null);
			Show(default(T), null);
		}

		#endregion
		#region Internals

		#region View Storage
		/// <summary>
		/// Reference to the shown view.
		/// </summary>
		protected WeakReference<global::Android.Views.View> ShownViewWeak;

		/// <summary>
		/// Reference to the hidden view.
		/// </summary>
		protected WeakReference<global::Android.Views.View> HiddenViewWeak;
		#endregion
		#region Data Storage
		/// <summary>
		/// Data to be animated.
		/// </summary>
		protected WeakReference<T> CurrentDataWeak;

		/// <summary>
		/// Data to be refreshed after animation.
		/// </summary>
		protected WeakReference<T> OverriddenDataWeak;

		/// <summary>
		/// Animator schema selected by name.
		/// </summary>
		protected AnimatorSchema SelectedSchema;

		/// <summary>
		/// Animator schemas mapped by name.
		/// </summary>
		protected Dictionary<string, AnimatorSchema> Animations = new Dictionary<string, AnimatorSchema>();
		#endregion
		#region Animation Handling
		/// <summary>
		/// Required by Animator.IAnimatorListener. Cancel and repeat raise no event here.
		/// </summary>
		public void OnAnimationCancel(Animator p0)
		{

		}

		public void OnAnimationRepeat(Animator p0)
		{

		}
		#endregion
		#region Caller Notifications.
		/// <summary>
		/// Gets the data that was shown.
		/// </summary>
		/// <returns>The new data to show.</returns>
		private DataEventArgs<T> GetShownData()
		{
			return new DataEventArgs<T>(CurrentData);
		}

		/// <summary>
		/// Gets the data that was hidden.
		/// </summary>
		/// <returns>The data to hide.</returns>
		private DataEventArgs<T> GetHiddenData()
		{
			// Shown and hidden args both carry CurrentData. Only the "new" and "restore" args
			// carry OverriddenData.
			return new DataEventArgs<T>(CurrentData);
		}

		/// <summary>
		/// Gets the data after hiding.
		/// </summary>
		/// <returns>The data after hide.</returns>
		private DataEventArgs<T> GetNewData()
		{
			return new DataEventArgs<T>(OverriddenData);
		}

		/// <summary>
		/// Gets the data to refresh.
		/// </summary>
		/// <returns>The data to refresh after hiding.</returns>
		private DataEventArgs<T> GetDataToRestore()
		{
			return new DataEventArgs<T>(OverriddenData);
		}

		/// <summary>
		/// Gets the data being animated.
		/// </summary>
		/// <returns>The data being animated.</returns>
		private DataEventArgs<T> GetAnimatedData()
		{
			return new DataEventArgs<T>(CurrentData);
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Animation controller for views.
	/// </summary>
	internal sealed class ViewAnimationController : AnimationController<global::Android.Views.View>
	{
		/// <summary>
		/// With T as View, GetAnimationView falls back to the data itself when no
		/// AnimationViewDelegate is set.
		/// </summary>
		internal ViewAnimationController()
		{
		}

		/// <inheritdoc />
		internal ViewAnimationController(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}
	}
}
