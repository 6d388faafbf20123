using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace Pelvedor
{
	sealed class ParallaxHeader : StickHeader
	{
		int scrollViewHeight;
		int targetViewHeight;
		/// <summary>
		/// Fraction of the extra scroll-view height that the image does not cover, e.g. 0.8 adds
		/// only 20% of it.
		/// </summary>
		float size = .8F;
		Lazy<Matrix> matrix = new Lazy<Matrix>();

		internal ParallaxHeader(DWImageView targetView, float size) : base(targetView)
		{
			this.size = size;
			// Matrix scaling is needed because ScrollViewScrolled sets ImageMatrix directly.
			targetView.SetScaleType(ImageView.ScaleType.Matrix);
			targetView.DrawableChanged += ParallaxImageView_DrawableChanged;
		}


		protected override bool AttachedTo(View view)
		{
			var isAttached = base.AttachedTo(view);

			this.scrollViewHeight = view.MeasuredHeight;
			this.targetViewHeight = this.targetView.MeasuredHeight;
			// Require measurements.
			if (this.scrollViewHeight <= 0 || this.targetViewHeight <= 0)
			{
				return false;
			}

			// Correct targeted offset for parallax.
			this.targetViewHeight = (int)(((this.scrollViewHeight - this.targetViewHeight) * (1f - this.size)) + .5f) + this.targetViewHeight;

			return true;
		}


		public override void ScrollViewScrolled()
		{
			// Check targetView exists
			if (targetView.IsDisposed())
			{
				return;
			}

			var imageView = this.targetView as DWImageView;

			// Check targetView requirements if needed.
			if (imageView.Drawable.IsDisposed())
			{
				return;
			}
			var imageWidth = imageView.Drawable.IntrinsicWidth;
			var imageHeight = imageView.Drawable.IntrinsicHeight;
			// Zero or negative intrinsic height means there is no usable image size, and the scale
			// division would be undefined.
			if (imageHeight <= 0)
			{
				return;
			}

			var matrix = this.matrix.Value;

			// Translate image
			matrix.Reset();
			// Scales to cover both the view width and the stretched height, like center crop.
			var size = System.Math.Max((float)this.targetView.MeasuredWidth / imageWidth, (float)this.targetViewHeight / imageHeight);
			// Position of the view within its scroll range, 0 at the top and 1 at the bottom. If
			// both heights are equal the divisor is zero.
			var ratio = (float)GetTotalTop() / (this.scrollViewHeight - this.targetView.MeasuredHeight);
			// Moves the image by up to the extra height, e.g. 440 - 300 = 140 pixels at ratio 1.
			var y = -(this.targetViewHeight - this.targetView.MeasuredHeight) * ratio;
			matrix.PostScale(size, size);
			matrix.PostTranslate((this.targetView.MeasuredWidth - size * imageWidth) * 0.5f, y);

			imageView.ImageMatrix = matrix;
			imageView.Invalidate();
		}

		/// <summary>
		/// A new image can arrive before the view is in a scrolling parent, so attaching is tried
		/// again here.
		/// </summary>
		void ParallaxImageView_DrawableChanged(object sender, bool changed, Drawable drawable)
		{
			if (this.scrollView == null)
			{
				// try AttachTo() again if no ScrollView found (i.e imageView is still not in the view hierarchy yet)
				AttachTo();
				return;
			}
			ScrollViewScrolled();
		}


		/// <summary>
		/// Gets the top of <see cref="targetView"/> relative to <see cref="scrollView" />.
		/// </summary>
		/// <returns>The total top.</returns>
		protected int GetTotalTop()
		{
			var nDistanceTop = this.targetView.Top;
			var viewParent = this.targetView.Parent;
			// Adds the Top of each ancestor up to the scroll view, whose own Top is left out.
			while (viewParent != this.scrollView && viewParent != null)
			{
				if (viewParent is View)
				{
					nDistanceTop += ((View)viewParent).Top;
				}
				viewParent = viewParent.Parent;
			}
			if (this.scrollView is DWScrollView) // Take scroll position for target is on different parent.
			{
				nDistanceTop -= ((DWScrollView)this.scrollView).ScrollY;
			}
			return nDistanceTop;
		}
	}
}
