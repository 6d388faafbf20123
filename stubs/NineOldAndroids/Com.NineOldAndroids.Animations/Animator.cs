// Stand-in for NineOldAndroids' Com.NineOldAndroids.Animations.Animator: the base of the property animators, with
// their listeners. There is no frame clock here, so an animator runs as Android runs it with the animator duration
// scale set to 0: Start calls OnAnimationStart, sets the end values at once and calls OnAnimationEnd.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views.Animations;

namespace Com.NineOldAndroids.Animations
{
	public abstract partial class Animator : Java.Lang.Object
	{
		readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();

		protected Animator()
		{
		}

		protected Animator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public virtual long StartDelay { get; set; }

		public abstract long Duration { get; }

		public virtual bool IsRunning { get; protected set; }

		public abstract Animator SetDuration(long duration);

		public abstract void SetInterpolator(IInterpolator value);

		public virtual void SetTarget(Java.Lang.Object target)
		{
		}

		public void AddListener(IAnimatorListener listener)
		{
			listeners.Add(listener);
		}

		public void RemoveListener(IAnimatorListener listener)
		{
			listeners.Remove(listener);
		}

		public abstract void Start();

		public virtual void Cancel()
		{
			if (!IsRunning)
				return;
			IsRunning = false;
			foreach (IAnimatorListener listener in Listeners)
				listener.OnAnimationCancel(this);
			foreach (IAnimatorListener listener in Listeners)
				listener.OnAnimationEnd(this);
		}

		protected IEnumerable<IAnimatorListener> Listeners
		{
			get { return listeners.ToList(); }
		}

		protected void NotifyStart()
		{
			foreach (IAnimatorListener listener in Listeners)
				listener.OnAnimationStart(this);
		}

		protected void NotifyEnd()
		{
			foreach (IAnimatorListener listener in Listeners)
				listener.OnAnimationEnd(this);
		}

		public interface IAnimatorListener : IJavaObject
		{
			void OnAnimationCancel(Animator animation);

			void OnAnimationEnd(Animator animation);

			void OnAnimationRepeat(Animator animation);

			void OnAnimationStart(Animator animation);
		}
	}
}
