/*
 * A RelativeLayout that holds one header view, one body view, a spinner created on first use and a
 * progress bar, each kept in its own field. Setters replace a slot, prepare the view's
 * RelativeLayout params and id, and then call W() unless update is false. A header is pinned to
 * the parent top with match-parent width. ApplyValue stores a value and passes it to the first of
 * primaryView, header or body that is set, and to the progress bar. Dispose releases the header,
 * spinner and body once.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.DWImageView;

namespace A
{
	internal sealed partial class ContentFrameLayout : RelativeLayout
	{
		KS spinner;

		View primaryView;

		View headerView;

		View bodyView;

		ProgressBar progressBar;

		int appliedValue;

		bool disposed;

		public ContentFrameLayout(Context context) : base(context)
		{
			Initialize();
		}

		public ContentFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public ContentFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize();
		}

		public ContentFrameLayout(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
			Initialize();
		}

		internal KS Spinner
		{
			get
			{
				return spinner;
			}
		}

		internal View Header
		{
			get
			{
				return headerView;
			}
		}

		internal View Body
		{
			get
			{
				return bodyView;
			}
		}

		internal ProgressBar Progress
		{
			get
			{
				if (progressBar.aje())
				{
					C();
				}

				return progressBar;
			}
		}

		private void Initialize()
		{
		}

		internal void SetHeaderImage(string url, Action onClick = null)
		{
			// When WG.T(url) is true, the method returns early and the current header stays as it
			// is.
			if (WG.T(url)) return;
			var image = CreateHeaderImage(Context, onClick);
			image.ImageUrl = url;
			SetHeader(image);
		}

		internal static NNK CreateHeaderImage(Context context, Action onClick = null)
		{
			var image = new NNK(context);
			image.ImageScaleType = ES.N;
			// The width comes from 320 through Ios(); the height of 1 is a placeholder, and
			// global::Pelvedor.Theme.ConvertDimension(210) sets the height cap.
			image.RequestedDimensions = new System.Drawing.Size(320.Ios(), 1);
			image.SetMaxHeight(global::Pelvedor.Theme.ConvertDimension(210));
			// The click is forwarded only while image.aje() is false, and a null onClick is
			// allowed.
			image.Click += delegate
			{
				if (!image.aje())
				{
					onClick?.Invoke();
				}
			};
			return image;
		}

		public View DetachHeader(bool update = true, Action onClick = null)
		{
			// With no header attached, a fresh header image is returned instead of null, and no
			// field changes and W() is not called.
			if (headerView == null) return CreateHeaderImage(Context, onClick);
			var detached = headerView.RemoveFromParent<View>();
			headerView = null;
			if (update) W();
			return detached;
		}

		internal void SetHeader(View view, bool update = true)
		{
			// The old header is detached and passed to C() only when a different view replaces it,
			// so setting the same view again only re-applies its params.
			if (headerView != view && headerView != null)
			{
				var removed = headerView.RemoveFromParent<View>();
				headerView.C();
			}

			// Params of any other type are swapped for match-parent width and wrap-content height
			// so the cast below succeeds, while existing RelativeLayout params keep their size.
			if (!(view.LayoutParameters is RelativeLayout.LayoutParams)) view.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
			((view.LayoutParameters as LayoutParams) as LayoutParams).AddRule(LayoutRules.AlignParentTop);
			view.Visibility = ViewStates.Visible;
			var generated = view.GenerateId(false);
			headerView = view;
			if (update) W();
		}

		private void CreateSpinner()
		{
			spinner = new KS(Context);
			spinner.Visibility = ViewStates.Visible;
			spinner.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
			var generated = spinner.GenerateId(false);
		}

		internal void ApplySpinnerStyle(Pelvedor.Style style = null)
		{
			// A null style returns before any spinner is created, unlike UpdateSpinner, which
			// always creates one.
			if (style is null) return;
			if (Spinner == null)
			{
				CreateSpinner();
				W();
			}

			Spinner.JL(style);
		}

		public void UpdateSpinner(string text, int value = 0)
		{
			if (Spinner == null)
			{
				CreateSpinner();
				W();
			}

			Spinner.PL(text, value);
		}

		internal View SetBody(View view, RelativeLayout.LayoutParams layoutParams = null, bool update = true)
		{
			if (view != null)
			{
				// Explicit params win, then the view's own RelativeLayout params. Other params
				// have their size copied, so LinearLayout params of 200 by WrapContent become
				// RelativeLayout params of 200 by WrapContent.
				var existing = layoutParams ?? view.LayoutParameters as LayoutParams;
				var applied = existing ?? new LayoutParams(view.LayoutParameters != null ? view.LayoutParameters.Width : LayoutParams.MatchParent, view.LayoutParameters != null ? view.LayoutParameters.Height : LayoutParams.MatchParent);
				view.LayoutParameters = applied;
				var generated = view.GenerateId(false);
			}

			// A null view clears the body slot without detaching the previous body.
			bodyView = view;
			if (update) W();
			return view;
		}

		internal void ApplyValue(int value)
		{
			// The value is kept so that ApplyValueTo can reuse it later.
			appliedValue = value;
			// The fallback order is primaryView, then header, then body.
			var target = primaryView ?? headerView ?? bodyView;
			var result = target.NotDestroyed(current =>
			{
				var found = current.J<View>(value);
				return found;
			});
			if (progressBar != null)
			{
				var updated = progressBar.J(value);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The flag makes this cleanup run only once, even if Dispose is called again.
				if (!disposed)
				{
					disposed = true;
					if (headerView != null)
					{
						headerView.C();
						headerView = null;
					}

					if (spinner != null)
					{
						spinner.C();
						spinner = null;
					}

					if (bodyView != null)
					{
						bodyView.C();
						bodyView = null;
					}
				}
			}

			base.Dispose(disposing);
		}

		private void AddProgressBarTo(ContentFrameLayout layout)
		{
			layout.AddView(progressBar);
		}

		private View ApplyValueTo(View view)
		{
			return view.J<View>(appliedValue);
		}

		private void AlignBodyBelowHeader(View view)
		{
			(bodyView.LayoutParameters as LayoutParams).AddRule(LayoutRules.Below, headerView.Id);
		}
	}
}
