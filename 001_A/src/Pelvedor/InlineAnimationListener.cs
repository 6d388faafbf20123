/*
 * Adapts the Java animator listener interface to C# delegates. Each of the four callbacks runs the
 * matching action when one is set and otherwise does nothing. Callers pass named arguments for
 * only the events they care about.
 */
using System;
using Com.NineOldAndroids.Animations;

namespace Pelvedor
{
    using System;
using global::Android.Runtime;
using Com.NineOldAndroids.Animations;

internal sealed class InlineAnimationListener : Java.Lang.Object, Animator.IAnimatorListener
	{
		public Action<Animator> m_EndAction;
		public Action<Animator> m_StartAction;
		public Action<Animator> m_RepeatAction;
		public Action<Animator> m_CancelAction;

		/// <summary>
		/// This constructor is for the binding runtime wrapping an existing Java object. It sets no
		/// actions, so every callback is ignored.
		/// </summary>
		internal InlineAnimationListener(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		internal InlineAnimationListener(Action<Animator> onEnd = null,
						 Action<Animator> onStart = null,
						 Action<Animator> onRepeat = null,
						 Action<Animator> onCancel = null)
		{
			m_EndAction = onEnd;
			m_StartAction = onStart;
			m_CancelAction = onCancel;
			m_RepeatAction = onRepeat;
		}

		/// <summary>
		/// The action fields are public and can be replaced after construction; each callback reads
		/// its field at the moment the event fires.
		/// </summary>
		public void OnAnimationEnd(Animator p0)
		{
			if (m_EndAction != null) m_EndAction(p0);
		}

		public void OnAnimationStart(Animator p0)
		{
			if (m_StartAction != null) m_StartAction(p0);
		}

		public void OnAnimationRepeat(Animator p0)
		{
			if (m_RepeatAction != null) m_RepeatAction(p0);
		}

		public void OnAnimationCancel(Animator p0)
		{
			if (m_CancelAction != null) m_CancelAction(p0);
		}
	}
}
