using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace Pelvedor.Controls
{
	/// <summary>
	/// A row of small circles under a pager, one per page, the one of the current page filled. It
	/// listens to the pager it is given and passes the pager's page events on to the listener set
	/// with SetOnPageChangeListener.
	/// </summary>
	internal class CirclePageIndicator : View, ViewPager.IOnPageChangeListener, IPageIndicator
	{
		ViewPager viewPager;
		ViewPager.IOnPageChangeListener listener;
		int currentPage;
		readonly Paint fillPaint = new Paint(PaintFlags.AntiAlias);
		readonly Paint strokePaint = new Paint(PaintFlags.AntiAlias);

		public CirclePageIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public CirclePageIndicator(Context context) : this(context, null)
		{
		}

		public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			fillPaint.SetStyle(Paint.Style.Fill);
			fillPaint.Color = Color.White;
			strokePaint.SetStyle(Paint.Style.Stroke);
			strokePaint.Color = new Color(255, 255, 255, 160);
			strokePaint.StrokeWidth = Math.Max(1, 1.Dip(context));
		}

		/// <summary>
		/// Radius of a circle in pixels.
		/// </summary>
		float Radius
		{
			get { return 3.Dip(Context); }
		}

		int PageCount
		{
			get { return viewPager == null || viewPager.Adapter == null ? 0 : viewPager.Adapter.Count; }
		}

		public void SetViewPager(ViewPager pager)
		{
			if (viewPager == pager)
				return;
			if (viewPager != null)
				viewPager.RemoveOnPageChangeListener(this);
			viewPager = pager;
			if (pager != null)
			{
				pager.AddOnPageChangeListener(this);
				currentPage = pager.CurrentItem;
			}
			RequestLayout();
			Invalidate();
		}

		public void SetViewPager(ViewPager pager, int initialPosition)
		{
			SetViewPager(pager);
			SetCurrentItem(initialPosition);
		}

		/// <summary>
		/// Draws the circles again after the pager's adapter changed its page count.
		/// </summary>
		public void NotifyDataSetChanged()
		{
			RequestLayout();
			Invalidate();
		}

		/// <summary>
		/// Shows the page in the pager (and so here).
		/// </summary>
		public void SetCurrentItem(int item)
		{
			if (viewPager == null)
				throw new InvalidOperationException("ViewPager has not been bound.");
			viewPager.SetCurrentItem(item, true);
			currentPage = viewPager.CurrentItem;
			Invalidate();
		}

		/// <summary>
		/// Gets the page events of the pager, after the indicator has seen them.
		/// </summary>
		public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener pageChangeListener)
		{
			listener = pageChangeListener;
		}

		#region ViewPager.IOnPageChangeListener

		public void OnPageScrollStateChanged(int state)
		{
			listener?.OnPageScrollStateChanged(state);
		}

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			listener?.OnPageScrolled(position, positionOffset, positionOffsetPixels);
		}

		public void OnPageSelected(int position)
		{
			currentPage = position;
			Invalidate();
			listener?.OnPageSelected(position);
		}

		#endregion

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int count = PageCount;
			float radius = Radius;
			int width = (int)Math.Ceiling(PaddingLeft + PaddingRight + count * 2 * radius + Math.Max(0, count - 1) * radius * 2);
			int height = (int)Math.Ceiling(PaddingTop + PaddingBottom + 2 * radius + 1);
			SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
		}

		/// <summary>
		/// Circles are spaced by one diameter and centred in the view.
		/// </summary>
		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			int count = PageCount;
			if (count == 0)
				return;
			float radius = Radius;
			float step = radius * 4;
			float total = count * 2 * radius + (count - 1) * radius * 2;
			float left = PaddingLeft + (Width - PaddingLeft - PaddingRight - total) / 2f + radius;
			float centerY = PaddingTop + (Height - PaddingTop - PaddingBottom) / 2f;
			for (int i = 0; i < count; i++)
			{
				float x = left + i * step;
				canvas.DrawCircle(x, centerY, radius, i == currentPage ? fillPaint : strokePaint);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && viewPager != null && !MemoryUtils.IsDisposed(viewPager))
				viewPager.RemoveOnPageChangeListener(this);
			viewPager = null;
			listener = null;
			base.Dispose(disposing);
		}
	}
}
