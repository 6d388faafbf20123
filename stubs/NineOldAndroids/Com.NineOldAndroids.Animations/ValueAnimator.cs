// Stand-in for NineOldAndroids' Com.NineOldAndroids.Animations.ValueAnimator: animates a value between the given values
// through its interpolator, and tells its update listeners each new value. As Animator says, it goes from the first
// value to the last at once: the update listeners hear the start value and the end value.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views.Animations;

namespace Com.NineOldAndroids.Animations
{
	public partial class ValueAnimator : Animator
	{
		readonly List<IAnimatorUpdateListener> updateListeners = new List<IAnimatorUpdateListener>();
		float[] floatValues;
		int[] intValues;
		long duration = 300;
		IInterpolator interpolator;

		public ValueAnimator()
		{
		}

		protected ValueAnimator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override long Duration
		{
			get { return duration; }
		}

		// The value at AnimatedFraction: a float or an int, as the values were given.
		internal object CurrentValue { get; private set; }

		public static ValueAnimator OfFloat(params float[] values)
		{
			ValueAnimator animator = new ValueAnimator();
			animator.SetFloatValues(values);
			return animator;
		}

		public static ValueAnimator OfInt(params int[] values)
		{
			ValueAnimator animator = new ValueAnimator();
			animator.SetIntValues(values);
			return animator;
		}

		public virtual void SetFloatValues(params float[] values)
		{
			floatValues = values;
			intValues = null;
		}

		public virtual void SetIntValues(params int[] values)
		{
			intValues = values;
			floatValues = null;
		}

		public override ValueAnimator SetDuration(long duration)
		{
			if (duration < 0)
				throw new ArgumentException("Animators cannot have negative duration: " + duration);
			this.duration = duration;
			return this;
		}

		public override void SetInterpolator(IInterpolator value)
		{
			interpolator = value;
		}

		public void AddUpdateListener(IAnimatorUpdateListener listener)
		{
			updateListeners.Add(listener);
		}

		public void RemoveUpdateListener(IAnimatorUpdateListener listener)
		{
			updateListeners.Remove(listener);
		}

		public override void Start()
		{
			IsRunning = true;
			NotifyStart();
			if (IsRunning)
				AnimateValue(0f);
			if (IsRunning)
				AnimateValue(1f);
			if (!IsRunning)
				return;
			IsRunning = false;
			NotifyEnd();
		}

		// Sets CurrentValue for the given fraction of the time and tells the update listeners.
		protected virtual void AnimateValue(float fraction)
		{
			float interpolated = interpolator != null ? interpolator.GetInterpolation(fraction) : fraction;
			if (floatValues != null && floatValues.Length > 0)
				CurrentValue = Evaluate(floatValues, interpolated);
			else if (intValues != null && intValues.Length > 0)
				CurrentValue = (int)Math.Round(Evaluate(intValues.Select(i => (float)i).ToArray(), interpolated));
			foreach (IAnimatorUpdateListener listener in updateListeners.ToList())
				listener.OnAnimationUpdate(this);
		}

		// The value between the keyframes (spread evenly over the time) at the given fraction.
		static float Evaluate(float[] values, float fraction)
		{
			if (values.Length == 1)
				return values[0];
			float scaled = fraction * (values.Length - 1);
			int index = Math.Max(0, Math.Min(values.Length - 2, (int)Math.Floor(scaled)));
			float local = scaled - index;
			return values[index] + (values[index + 1] - values[index]) * local;
		}

		public interface IAnimatorUpdateListener : IJavaObject
		{
			void OnAnimationUpdate(ValueAnimator animation);
		}
	}
}
