/*
 * Drives show and hide animations for views through NineOldAndroids animators, looked up by a
 * string id. AddAnimation registers a ViewAnimation and makes this instance the listener of its
 * animators. Animate records the objects to show and hide, raises OnDisplay, and then Display runs
 * Hide before Show. Show and Hide resolve the current animation, find a View for their object,
 * raise OnShow or OnHide, and then either finish at once or start the animator; OnAnimationStart
 * and OnAnimationEnd complete the cycle. Objects and views are held only through weak references,
 * so something else must keep them alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.NineOldAndroids.Animations;
using Android.Views;
using Com.NineOldAndroids.Views;

namespace Pelvedor.Components.Animation
{
	class BaseAnimator<T> : Java.Lang.Object, IAnimator<T>, Animator.IAnimatorListener
		where T:class
	{
		public event EventHandler<DataEventArgs<T>> OnDisplay;

		public event EventHandler<DataEventArgs<T>> OnShow;

		public event EventHandler<DataEventArgs<T>> OnShown;

		public event EventHandler<DataEventArgs<T>> OnHide;

		public event EventHandler<DataEventArgs<T>> OnHidden;

		public Func<T, View> AnimationViewDelegate { get; set; }

		public string AnimationId { get; private set; }

		protected WeakReference<T> _objectToShow;
		public T ObjectToShow
		{
			get
			{
				return _objectToShow.GetTarget<T>();
			}
			set
			{
				_objectToShow = _objectToShow.SetTargetOrCreate(value);
			}
		}

		protected WeakReference<T> _objectToHide;
		public T ObjectToHide
		{
			get
			{
				return _objectToHide.GetTarget<T>();
			}
			set
			{
				_objectToHide = _objectToHide.SetTargetOrCreate(value);
			}
		}

		protected Dictionary<string,ViewAnimation> _animations = new Dictionary<string, ViewAnimation>();

        internal BaseAnimator(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner){}

        internal BaseAnimator() : base(){}

		/// <summary>
		/// Show and Hide call this before doing anything else, so an id that was never passed to
		/// AddAnimation makes them throw instead of animating.
		/// </summary>
		public void SetAnimation(string animationId)
		{
			AnimationId = animationId;
			_animation = _animations.GetOrDefault (AnimationId);
			if (_animation == null)
			{
				throw new Exception ("Animation not found: {0}".F(AnimationId));
			}
		}

		public void AddAnimation(string id, ViewAnimation animation)
		{
			// Adding this instance as the listener is what routes start and end callbacks back
			// here; without it OnShown and OnHidden would never fire for animated views.
			// Registering an id a second time replaces the earlier entry.
			animation.Show = InitAnimator (animation.Show);
			animation.Hide = InitAnimator (animation.Hide);
			_animations [id] = animation;
		}

		protected virtual Animator InitAnimator(Animator animator)
		{
			if (animator == null) 
				return null;
			
			animator.AddListener (this);
			return animator;
		}

		protected ViewAnimation _animation;

		protected virtual ViewAnimation DefaultAnimation
		{
			get
			{
				return _animations.Values.FirstOrDefault ();
			}
		}

		/// <summary>
		/// Takes the first key in the dictionary's enumeration, or null when no animation is
		/// registered.
		/// </summary>
		protected virtual string DefaultAnimationId
		{
			get
			{
				return _animations.Keys.FirstOrDefault ();
			}
		}

		protected virtual View AnimationView(T obj)
		{
			if (obj == null)
				return null;

			// Uses the delegate when one is set; otherwise the object itself is used if it is a
			// View.
			return AnimationViewDelegate.Dispatch(obj).Default(obj as View);
		}

		public virtual void Animate()
		{
			Animate (DefaultAnimationId, ObjectToShow, ObjectToHide);
		}

		public virtual void Animate(T objToShow, T objToHide = null)
		{
			Animate (DefaultAnimationId, objToShow, objToHide);
		}

		/// <summary>
		/// Null arguments overwrite any previously stored objects. The id is stored without a
		/// lookup here, because the Hide and Show calls in Display validate it through
		/// SetAnimation.
		/// </summary>
		public virtual void Animate(string animationId, T objToShow = null, T objToHide = null)
		{
			animationId.Assert ("Animation Id");
			ObjectToShow = objToShow;
			ObjectToHide = objToHide;
			AnimationId = animationId;
			if (ObjectToShow != null)
			{
				OnDisplay.Dispatch(this, () => new DataEventArgs <T>(ObjectToShow));
			}
			Display ();
		}

		protected virtual void Display()
		{
			Hide ();
			Show ();
		}

		protected WeakReference<View> _showView;
		public virtual void Show(T obj = null, string animationId = null)
		{
			SetAnimation (animationId ?? AnimationId);

			// A null argument keeps the object stored by an earlier Animate call.
			ObjectToShow = obj.Default(ObjectToShow);
			
			_showView = _showView.SetTargetOrCreate(AnimationView(ObjectToShow));

			if (!_showView.IsActive ()) 
				return;
			
			OnShow.Dispatch(this, () => new DataEventArgs<T>(ObjectToShow));

			var view = _showView.GetTarget ();

			// A zero Handle means the Java peer behind the view is gone, so the view is skipped.
			if (view != null && view.Handle != IntPtr.Zero) 
			{
				view.GenerateId ();
				// Without a show animator the view is shown at once.
				if (_animation.Show == null)
				{
					OnShown.Dispatch(this, () => new DataEventArgs<T>(ObjectToShow));
					_showView.Release ();
					return;
				}
				// Setting alpha to 0 before starting keeps the view from appearing at full opacity
				// before the animator's first frame. OnAnimationStart sets alpha back to 1.
				ViewHelper.SetAlpha (view, 0f);
				_animation.Show.SetTarget (view);
				_animation.Show.Start ();
			}
		}

		protected WeakReference<View> _hideView;
		public virtual void Hide(T obj = null, string animationId = null)
		{
			SetAnimation (animationId ?? AnimationId);

			ObjectToHide = obj.Default(ObjectToHide);
			
			_hideView = _hideView.SetTargetOrCreate(AnimationView(ObjectToHide));

			if (!_hideView.IsActive ()) 
				return;
			
			OnHide.Dispatch(this, () => new DataEventArgs<T>(ObjectToHide));

			var view = _hideView.GetTarget ();

			if (view != null && view.Handle != IntPtr.Zero) 
			{
				view.GenerateId ();
				// Without a hide animator the view is hidden at once.
				if (_animation.Hide == null)
				{
					OnHidden.Dispatch (this, () => new DataEventArgs<T> (ObjectToHide));
					_hideView.Release ();
					return;
				}
				_animation.Hide.SetTarget (view);
				_animation.Hide.Start ();
			}
		}

		public void OnAnimationCancel(Animator p0)
		{
		}

		public void OnAnimationRepeat(Animator p0)
		{
		}

		/// <summary>
		/// Comparing against the current _animation means that callbacks from animators of a
		/// previously selected animation are ignored.
		/// </summary>
		public void OnAnimationStart(Animator p0)
		{
			if (p0 == _animation.Show && _showView.IsActive())
			{
				ViewHelper.SetAlpha (_showView.GetTarget (), 1f);
			}
		}

		/// <summary>
		/// The hide branch needs the view to still be alive, whereas OnShown fires even if the
		/// shown view has been collected.
		/// </summary>
		public void OnAnimationEnd(Animator p0)
		{
			if (p0 == _animation.Hide && _hideView.IsActive())
			{
				OnHidden.Dispatch (this, () => new DataEventArgs<T> (ObjectToHide));
				
				_hideView.Release ();
			}

			if (p0 == _animation.Show)
			{
				OnShown.Dispatch(this, () => new DataEventArgs<T>(ObjectToShow));

				_showView.Release ();
			}
		}

	}

	/// <summary>
	/// Either animator may be null, which makes Show or Hide complete immediately with no
	/// animation.
	/// </summary>
	class ViewAnimation
	{
		internal virtual Animator Show 
		{
			get;
			set;
		} 

		internal virtual Animator Hide 
		{
			get;
			set;
		}

		internal ViewAnimation() { }
		internal ViewAnimation(Animator show, Animator hide)
		{
			Show = show;
			Hide = hide;
		}
	}

	/// <summary>
	/// With T as View and no AnimationViewDelegate, each object animates itself.
	/// </summary>
	class ViewAnimator  : BaseAnimator<View> 
	{

        internal ViewAnimator(IntPtr ptr, global::Android.Runtime.JniHandleOwnership owner) : base(ptr, owner) {}

        internal ViewAnimator() : base(){}

    }
}
