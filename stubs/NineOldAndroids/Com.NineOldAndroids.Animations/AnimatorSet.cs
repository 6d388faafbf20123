// Stand-in for NineOldAndroids' Com.NineOldAndroids.Animations.AnimatorSet: plays a group of animators together. As
// Animator says, the set and each animator in it start and end at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views.Animations;

namespace Com.NineOldAndroids.Animations
{
	public sealed partial class AnimatorSet : Animator
	{
		readonly List<Animator> animators = new List<Animator>();
		long duration = -1;

		public AnimatorSet()
		{
		}

		AnimatorSet(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		// The duration given to every animator of the set, or -1 when each keeps its own.
		public override long Duration
		{
			get { return duration; }
		}

		public void PlayTogether(params Animator[] items)
		{
			animators.AddRange(items.Where(a => a != null));
		}

		public override AnimatorSet SetDuration(long duration)
		{
			if (duration < 0)
				throw new ArgumentException("duration must be a value of zero or greater");
			this.duration = duration;
			return this;
		}

		public override void SetInterpolator(IInterpolator value)
		{
			foreach (Animator animator in animators)
				animator.SetInterpolator(value);
		}

		public override void SetTarget(Java.Lang.Object target)
		{
			foreach (Animator animator in animators)
				animator.SetTarget(target);
		}

		public override void Start()
		{
			IsRunning = true;
			NotifyStart();
			foreach (Animator animator in animators.ToList())
			{
				if (!IsRunning)
					return;
				if (duration >= 0)
					animator.SetDuration(duration);
				animator.Start();
			}
			if (!IsRunning)
				return;
			IsRunning = false;
			NotifyEnd();
		}

		public override void Cancel()
		{
			if (IsRunning)
				foreach (Animator animator in animators)
					animator.Cancel();
			base.Cancel();
		}
	}
}
