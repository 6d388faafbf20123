/*
 * Adapts the animator listener interface to four optional delegates, one per callback, so callers
 * pass lambdas only for the events they need; a callback whose delegate is null does nothing.
 */
namespace A
{
	using System;
	internal sealed class BRU:
		Java.Lang.Object,
		Com.NineOldAndroids.Animations.Animator.IAnimatorListener
	{
		public Action<Com.NineOldAndroids.Animations.Animator> N, U, I, R;
		/// <summary>
		/// Used by the Java interop runtime to wrap an existing Java peer; every delegate then
		/// stays null until assigned.
		/// </summary>
		internal BRU(
			IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{ }
		internal BRU(Action<Com.NineOldAndroids.Animations.Animator> onEnd = null,
			Action<Com.NineOldAndroids.Animations.Animator> onStart = null,
			Action<Com.NineOldAndroids.Animations.Animator> onRepeat = null,
			Action<Com.NineOldAndroids.Animations.Animator> onCancel = null)
		{
			this.N = onEnd;
			this.U = onStart;
			this.I = onRepeat;
			this.R = onCancel;
		}
		public void OnAnimationEnd(Com.NineOldAndroids.Animations.Animator p0) => this.N?.Invoke(p0);
		public void OnAnimationStart(Com.NineOldAndroids.Animations.Animator p0) => this.U?.Invoke(p0);
		public void OnAnimationRepeat(Com.NineOldAndroids.Animations.Animator p0) => this.I?.Invoke(p0);
		public void OnAnimationCancel(Com.NineOldAndroids.Animations.Animator p0) => this.R?.Invoke(p0);
	}
}
