/*
 * A rounded, faintly white container that centers a 35 by 35 indeterminate ProgressBar and can
 * show a text line above it. Y and X drive appearance and disappearance through two animators held
 * in fields, each method canceling the other's pending animator before creating its own. Each
 * animator's completion callback nulls its field, so a later call builds a new one. Dispose
 * cancels both animators and releases the child views.
 */
using System;
using Android;
using Android.Annotation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content.Res;
using Android.Support.V4.Graphics.Drawable;
using Android.Transitions;
using Android.Util;
using Android.Views;
using Android.Views.Accessibility;
using Android.Widget;
using Java.Lang;
using Com.NineOldAndroids.Animations;
using Pelvedor;

namespace A
{
	internal sealed class LoadingIndicatorView : RelativeLayout
	{
		private ProgressBar spinner;

		private TextView messageView;

		private ObjectAnimator fadeInAnimator;

		private ObjectAnimator fadeOutAnimator;

		/// <summary>
		/// Backs the Visibility override; holds the last value assigned through that property.
		/// </summary>
		private ViewStates visibility;

		public LoadingIndicatorView(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public LoadingIndicatorView(Context context) : base(context)
		{
			this.Initialize();
		}

		public LoadingIndicatorView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.Initialize();
		}

		public LoadingIndicatorView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			this.Initialize();
		}

		internal ProgressBar Spinner
		{
			get
			{
				return this.spinner;
			}
		}

		/// <summary>
		/// The getter returns the cached field rather than asking the base view, so it starts at
		/// the enum default, Visible, until assigned.
		/// </summary>
		public override ViewStates Visibility
		{
			get
			{
				return this.visibility;
			}
			set
			{
				this.visibility = value;
				base.Visibility = value;
			}
		}

		private void Initialize()
		{
			global::Pelvedor.AndroidExtensions.SetRoundedBackground(this, ColorUtil.FromAlpha(Color.White, 0.1f), 12f);
			this.spinner = new ProgressBar(base.Context)
			{
				Indeterminate = true,
				Visibility = ViewStates.Visible
			};
			Color color = ColorUtil.GetPrimaryColor((Pelvedor.Style)null);
			if (!WG.Q<Color>(color, new Color[]
			{
				Color.Transparent,
				Color.White,
				Color.Black
			}))
			{
				this.SetSpinnerColor(color);
			}
			RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(global::Pelvedor.AndroidExtensions.Ios(35), global::Pelvedor.AndroidExtensions.Ios(35));
			layoutParams.AddRule(LayoutRules.CenterInParent);
			this.spinner.LayoutParameters = layoutParams;
			// The spinner needs an id because SetMessage anchors the message with an Above rule on
			// spinner.Id.
			global::Pelvedor.AndroidExtensions.GenerateId(this.spinner, false);
			this.AddView(this.spinner);
		}

		internal void SetSpinnerColor(Color color)
		{
			AndroidExtensions.T<Drawable>(this.spinner.IndeterminateDrawable, color, false);
		}

		internal void SetMessage(string message)
		{
			if (AndroidExtensions.aje(this.spinner))
			{
				return;
			}
			// The TextView is built on the first call and reused after that, sized to wrap its
			// content (-2) and placed above the spinner.
			if (AndroidExtensions.aje(this.messageView))
			{
				this.messageView = new TextView(base.Context);
				RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(-2, -2);
				layoutParams.AddRule(LayoutRules.Above, this.spinner.Id);
				this.messageView.LayoutParameters = layoutParams;
				this.AddView(this.messageView);
			}
			AndroidExtensions.ajh(this.messageView, message, false);
		}

		/// <summary>
		/// Cancels a running fade-out and creates a fade-in animator only if none is pending, so
		/// repeated calls do not restart it.
		/// </summary>
		public void Y()
		{
			if (this.fadeOutAnimator != null)
			{
				this.fadeOutAnimator.Cancel();
				this.fadeOutAnimator = null;
			}
			if (this.fadeInAnimator == null)
			{
				this.fadeInAnimator = AndroidExtensions.T(this, 400, new Action(this.OnFadeInFinished));
			}
		}

		/// <summary>
		/// Mirrors Y. When the fade-out completes, the view is detached from its parent only if
		/// removeFromParent is true and the aje check on this view fails.
		/// </summary>
		public void X(bool removeFromParent = true)
		{
			if (this.fadeInAnimator != null)
			{
				this.fadeInAnimator.Cancel();
				this.fadeInAnimator = null;
			}
			if (this.fadeOutAnimator == null)
			{
				this.fadeOutAnimator = global::Pelvedor.AndroidExtensions.FadeOut(this, 400, () =>
				{
					// Cleared first so that a later X call after completion creates a fresh
					// animator.
					this.fadeOutAnimator = null;
					if (!AndroidExtensions.aje(this) & removeFromParent)
					{
						global::Pelvedor.AndroidExtensions.RemoveFromParent<LoadingIndicatorView>(this);
					}
				});
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Only on explicit disposal: both animators are canceled and dropped, then each child
			// view still held is passed to C and its field cleared, before base disposal.
			if (disposing)
			{
				if (this.fadeOutAnimator != null)
				{
					this.fadeOutAnimator.Cancel();
					this.fadeOutAnimator = null;
				}
				if (this.fadeInAnimator != null)
				{
					this.fadeInAnimator.Cancel();
					this.fadeInAnimator = null;
				}
				if (!AndroidExtensions.aje(this.spinner))
				{
					AndroidExtensions.C(this.spinner);
					this.spinner = null;
				}
				if (!AndroidExtensions.aje(this.messageView))
				{
					AndroidExtensions.C(this.messageView);
					this.messageView = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lets the next Y call create a new fade-in animator.
		/// </summary>
		private void OnFadeInFinished()
		{
			this.fadeInAnimator = null;
		}
	}
}
