using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Pelvedor.Components.Views
{
	/// <summary>
	/// A page frame of a pager that draws an outline around its content. The Outline transition
	/// holds the outline fully visible while swiping (OutlineAlpha = 1) and calls Start when the
	/// pager comes to rest, which fades the outline out over half a second.
	/// </summary>
	internal class OutlineContainer : FrameLayout
	{
		const long AnimationDuration = 500;
		const long FrameDuration = 1000 / 60;

		readonly Paint _outlinePaint = new Paint();
		bool _isRunning;
		long _startTime;

		public OutlineContainer(Context context) : base(context)
		{
			var density = context.Resources.DisplayMetrics.Density;
			_outlinePaint.AntiAlias = true;
			_outlinePaint.StrokeWidth = 2 * density;
			_outlinePaint.Color = Color.ParseColor("#33B5E5");
			_outlinePaint.SetStyle(Paint.Style.Stroke);
			int padding = (int)(10 * density);
			SetPadding(padding, padding, padding, padding);
			OutlineAlpha = 1f;
		}

		/// <summary>
		/// Opacity of the outline, 0 (hidden) to 1; read on the next draw.
		/// </summary>
		public float OutlineAlpha { get; set; }

		public bool IsRunning
		{
			get { return _isRunning; }
		}

		protected override void DispatchDraw(Canvas canvas)
		{
			base.DispatchDraw(canvas);
			int offset = (int)(5 * Context.Resources.DisplayMetrics.Density);
			_outlinePaint.Alpha = (int)(OutlineAlpha * 255);
			canvas.DrawRect(new Rect(offset, offset, MeasuredWidth - offset, MeasuredHeight - offset), _outlinePaint);
		}

		/// <summary>
		/// Starts fading the outline out, one step per frame, easing out (fast first, slow last).
		/// </summary>
		public void Start()
		{
			if (_isRunning)
				return;
			_isRunning = true;
			_startTime = global::System.Environment.TickCount64;
			Post(Update);
		}

		public void Stop()
		{
			_isRunning = false;
		}

		void Update()
		{
			if (!_isRunning)
				return;
			long elapsed = global::System.Environment.TickCount64 - _startTime;
			if (elapsed >= AnimationDuration)
			{
				OutlineAlpha = 0f;
				Invalidate();
				Stop();
				return;
			}
			float t = 1 - elapsed / (float)AnimationDuration - 1f;
			OutlineAlpha = t * t * t + 1f;
			Invalidate();
			PostDelayed(Update, FrameDuration);
		}
	}
}
