using System;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Util;
using Android.Graphics.Drawables;

namespace Pelvedor.Controls
{
	/// <summary>
	/// Renders child button, when the Checked property is equal to true, the button is painted using the first color and
	/// when Checked is equal to false for the control is painted in the second color. The control is offen use with a RadioGroup
	/// to manage diferent RadioButton.cs items.
	/// </summary>
	internal class SegmentedControlButton : RadioButton
	{
		/// <summary>
		/// Horizontal center of the button, updated in OnSizeChanged and used as the text x
		/// position with centered alignment.
		/// </summary>
		private float mX;
		private float textSize;

		/// <summary>
		/// Gets or sets the size of the text, which will be painted.
		/// </summary>
		/// <value>The size of the text.</value>
		public float TextSize 
		{
			get 
			{ 
				return textSize; 
			}
			set
			{
				textSize = value;
			}
		}

		public SegmentedControlButton(Context context) : base(context)
		{
			// Default size in raw pixels, since Paint.TextSize is not scaled by density.
			textSize = 16.0f;
		}

		public SegmentedControlButton(Context context, IAttributeSet attr) : base(context, attr)
		{
			textSize = 16.0f;
		}

        /// <summary>
        /// Handles drawing of the control segments. 
        /// </summary>
        /// <param name="canvas"></param>
		protected override void OnDraw (Canvas canvas)
		{
			var text = Text;

			// creating new instance of a paint object for text
			Paint textPaint = new Paint {
				AntiAlias = true,
				TextSize = textSize,
				TextAlign = global::Android.Graphics.Paint.Align.Center
			};

			float length = textPaint.MeasureText(text);
			// Width of "x" is added to the vertical middle as an approximate baseline offset so
			// text appears centered.
			float ofs = textPaint.MeasureText("x");
			int width = canvas.Width;

			// if checked paint this button in one way
			if (Checked) 
			{
                // Checked and unchecked states only differ by their gradient; text is white in
                // both.
                Drawable checkedColor = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new int[]{
				                                                Convert.ToInt32(14474460) | unchecked((int)0xFF000000),
				                                                Convert.ToInt32(1118481) | unchecked((int)0xFF000000)});


				checkedColor.Bounds = new Rect(0, 0, Width, Height);
				checkedColor.Draw(canvas);
				textPaint.Color = Color.White;
			} 
			else 
			{
				// otherwise with another color
				Drawable uncheckedColor = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new int[]{
				                                                  Convert.ToInt32(10855845) | unchecked((int)0xFF000000),
				                                                   Convert.ToInt32(0) | unchecked((int)0xFF000000)});

				uncheckedColor.Bounds = new Rect(0, 0, Width, Height);
				uncheckedColor.Draw(canvas);
				textPaint.Color = Color.White;
			}

			float yPos = Height / 2 + ofs;

			canvas.DrawText(text, mX, yPos, textPaint);
			Paint rectPaint = new Paint {
				Color = Color.Black,
			};
			rectPaint.SetStyle(global::Android.Graphics.Paint.Style.Stroke);
			Rect rect = new Rect(0, 0, Width, Height);
			canvas.DrawRect(rect, rectPaint);

		}

        /// <summary>
        /// If the size of the RadioButton changes, the new size is saved.
        /// </summary>
        /// <param name="w">W.</param>
        /// <param name="h">The height.</param>
        /// <param name="oldw">Oldw.</param>
        /// <param name="oldh">Oldh.</param>
		protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged (w, h, oldw, oldh);

			mX = w * 0.5f;                       // remember the horizontal center of the button
		}
	}
}
