/*
 * Moves the image inside a DWImageView at a different rate from the view itself, using the image
 * matrix. The base class finds and hooks the scroll host. TryHookHost records heights and enlarges
 * clientHeight, the virtual height the image is scaled to. DidScroll runs on each host scroll and
 * on image changes. It scales the drawable to cover the width and clientHeight, then shifts it by
 * the view's relative position in the host.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Pelvedor.Controls
{
	internal class VerticalParallaxAnimator : ViewScrollListener
	{
		private int hostHeight, clientHeight;
		/// <summary>
		/// Speed factor; 1 adds no extra height, so there is no parallax travel.
		/// </summary>
		private float factor = 0.8f;
        private Lazy<Matrix> _matrix = new Lazy<Matrix>();

		// assumes the imageView is a direct child of the host
		internal VerticalParallaxAnimator (DWImageView imageView, float speed):base(imageView)
		{
			factor = speed;
			// Matrix scale type is required for ImageMatrix to take effect.
			imageView.SetScaleType (ImageView.ScaleType.Matrix);
			imageView.OnImageChanged += imageView_OnImageChanged;
		}

		protected override bool TryHookHost (View host)
		{
			base.TryHookHost (host);

			hostHeight = host.MeasuredHeight;
			clientHeight = view.MeasuredHeight;

			// Fails before layout has measured both views; the base class then retries on the next
			// layout.
			if (hostHeight <= 0 || clientHeight <= 0)
				return false;

			// Example: host 1000, view 300, factor 0.8 gives (700 × 0.2 + 0.5) truncated to 140,
			// so clientHeight becomes 440.
			clientHeight = (int)((hostHeight - clientHeight) * (1 - factor) + 0.5f) + clientHeight;

			return true;
		}

        public override void DidScroll()
        {
            if (view.IsDisposed())
                return;

            var imageView = view as DWImageView;

            if (imageView.Drawable.IsDisposed())
                return;

            int drawableW = imageView.Drawable.IntrinsicWidth;
            int drawableH = imageView.Drawable.IntrinsicHeight;

            if (drawableH <= 0)
                return;

            Matrix matrix = _matrix.Value;
            matrix.Reset();

            // a ratio is used in fitcenter like to do the calc
            float r = Math.Max(view.MeasuredWidth / (float)drawableW, clientHeight / (float)drawableH);

            // same as r but different since measurement is more important then size
            float scrollY = CalcAbsoluteTop() / (float)(hostHeight - view.MeasuredHeight);
            // Continuing the example, y moves from 0 to -(440 - 300) = -140 as that fraction goes
            // from 0 to 1.
            float y = -(clientHeight - view.MeasuredHeight) * scrollY;

            matrix.PostScale(r, r);
            // Centers the scaled image horizontally.
            matrix.PostTranslate((view.MeasuredWidth - r * drawableW) * 0.5f, y);

            imageView.ImageMatrix = matrix;
            imageView.Invalidate();
        }

        /// <summary>
        /// Without a host, it tries to hook one, which also redraws on success; otherwise it just
        /// recomputes the matrix for the new image.
        /// </summary>
        void imageView_OnImageChanged(object sender, bool isNotDefaultImage, Drawable image)
        {
            if (host == null)
                HookHost();
            else
                DidScroll();
        }


        #region Private Methods

		/// <summary>
		/// Sums the Top values of each parent up to the host, then subtracts the host's scroll when
		/// it is a DWScrollView, giving the view's position relative to the host's visible area.
		/// </summary>
		protected int CalcAbsoluteTop() 
        {
			int top = view.Top;

			for(IViewParent parent = view.Parent; parent != host && parent != null; parent = parent.Parent)
				if(parent is View)
					top += (parent as View).Top;

            if (host is DWScrollView)
                top -= (host as DWScrollView).ScrollY;

			return top;
		}

        #endregion Private Methods
    }
}
