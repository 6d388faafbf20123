/*
 * Shows a loading indicator: a rounded, faintly white panel with a centred indeterminate
 * ProgressBar and, once SetTitle is called, a line of text under it. Show and Hide run 400 ms
 * fades and share the two animator fields, so starting one cancels the other, and repeating a call
 * while its fade runs starts nothing new. Each fade clears its own field when it ends, and Hide
 * can detach the view from its parent at that point. Dispose cancels both fades and destroys the
 * child views.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Com.NineOldAndroids.Animations;

namespace Pelvedor.Controls
{
	internal class DWBusyView : RelativeLayout
	{
		#region Members

		ProgressBar _progressBar;
		TextView _title;

		ObjectAnimator _busyFadeInAnimation;
		ObjectAnimator _busyFadeOutAnimation;

		#endregion

		internal ProgressBar ProgressBar { get { return _progressBar; } }

		ViewStates _visibility;

		/// <summary>
		/// The getter returns the last value assigned through this property, not a value read back
		/// from base.
		/// </summary>
		public override ViewStates Visibility
		{
			get { return _visibility; }
			set
			{
				_visibility = value;
				base.Visibility = value;
			}
		}
		#region Construction

		public DWBusyView(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{

		}

		public DWBusyView(Context context) : base(context)
		{
			Initialize();
		}

		public DWBusyView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public DWBusyView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
			this.SetRoundedBackground(ColorUtil.FromAlpha(Color.White, 0.1f), 12);

			_progressBar = new ProgressBar(Context)
			               	{
								Indeterminate = true,
								Visibility = ViewStates.Visible
			               	};

			var color = ColorUtil.GetPrimaryColor();
			// The bar is tinted only with a theme colour that is not transparent, white or black;
			// for those colours it is left untinted.
			if (color != Color.Transparent && !color.In(Color.White, Color.Black))
				SetColor(color);

			var layoutParams = new LayoutParams(35.Ios(), 35.Ios());
			layoutParams.AddRule(LayoutRules.CenterInParent);
			_progressBar.LayoutParameters = layoutParams;
			// SetTitle places the title using this generated id, so the id must be set before any
			// title is added.
			_progressBar.GenerateId();
			AddView(_progressBar);
		}

		#endregion
		internal void SetColor(Color color)
		{
			_progressBar.IndeterminateDrawable.SetColor(color);
		}

		internal void SetTitle(string title)
		{
			if (_progressBar.IsDestroyed())
				return;

			// The title view is created on the first call only; later calls just replace its text.
			if (_title.IsDestroyed())
			{
				_title = new TextView(Context);
				var p = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
				p.AddRule(LayoutRules.Below, _progressBar.Id);

				_title.LayoutParameters = p;
				AddView(_title);
			}
			_title.SetNormalText(title);
		}

		public void Show()
		{
			if (_busyFadeOutAnimation != null)
			{
				_busyFadeOutAnimation.Cancel();
				_busyFadeOutAnimation = null;
			}

			// If a fade-in is already running, it is left alone rather than restarted.
			if (_busyFadeInAnimation == null)
				_busyFadeInAnimation = this.FadeIn(400, () =>
				{
					_busyFadeInAnimation = null;
				});
		}

		public void Hide(bool removeFromParent = true)
		{
			if (_busyFadeInAnimation != null)
			{
				_busyFadeInAnimation.Cancel();
				_busyFadeInAnimation = null;
			}

			if (_busyFadeOutAnimation == null)
				_busyFadeOutAnimation = this.FadeOut(400, () =>
					{
						_busyFadeOutAnimation = null;

						// The view is detached only if it is still alive and the caller asked for
						// removal; Hide(false) leaves it in its parent.
						if (!this.IsDestroyed() & removeFromParent)
							this.RemoveFromParent();
					});
		}

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_busyFadeOutAnimation != null)
				{
					_busyFadeOutAnimation.Cancel();
					_busyFadeOutAnimation = null;
				}

				if (_busyFadeInAnimation != null)
				{
					_busyFadeInAnimation.Cancel();
					_busyFadeInAnimation = null;
				}

				if (!_progressBar.IsDestroyed())
				{
					_progressBar.Destroy();
					_progressBar = null;
				}

				if (!_title.IsDestroyed())
				{
					_title.Destroy();
					_title = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
