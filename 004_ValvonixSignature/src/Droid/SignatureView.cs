/*
 * Android view that captures a handwritten signature. Each touch is wrapped as a TouchEvent and
 * passed to SignatureBase, which records points and writes the new curve segments into a fresh
 * Path2; those segments are then appended to the persistent path that OnDraw paints. Exports go
 * through SaveAsBitmapInternal, which copies the path, shifts it by the recorded bounds plus
 * padding, optionally paints a tiled text background under it, and can then compress the result to
 * PNG. Instance state is kept as the base64 vector, so the drawing is rebuilt when the view is
 * recreated.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using System.Threading.Tasks;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using Path = Android.Graphics.Path;

namespace Valvonix.Signature.Droid
{
	public class SignatureView : View, ISignature
	{
		public const string ExtraPngBytes = "valvonix.intent.extra.ExtraPngBytes";
		public const string ExtraBase64 = "valvonix.intent.extra.ExtraBase64";

		private readonly Paint paint = new Paint(PaintFlags.FilterBitmap);

		private readonly Path2 path;
		/// <summary>
		/// Starts with stroke width 5, which sets the touch tolerance to 4 (5*80/100).
		/// </summary>
		private readonly SignatureBase signature = new SignatureBase(5);

		public event EventHandler<EventArgs> NonEmpty;

		public SignatureView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			paint.AntiAlias = true;
			paint.Dither = true;
			paint.Color = Color.Rgb(30, 117, 170);
			paint.SetStyle(Paint.Style.Stroke);
			paint.StrokeJoin = Paint.Join.Round;
			paint.StrokeCap = Paint.Cap.Round;
			// Reads the width from signature, so it must be constructed before this line runs.
			paint.StrokeWidth = StrokeWidth;

			// Re-raises the signature's NonEmpty with this view as sender.
			signature.NonEmpty += (s, e) => FireNonEmpty();

			path = new Path2(this);
		}

		public float StrokeWidth
		{
			get { return signature.StrokeWidth; }
			// SignatureBase also recomputes TouchTolerance here, so a custom tolerance must be set
			// after the width.
			set { paint.StrokeWidth = signature.StrokeWidth = value; }
		}

		public float TouchTolerance
		{
			get { return signature.TouchTolerance; }
			set { signature.TouchTolerance = value; }
		}

		public string StrokeColorString
		{
			// Color.ParseColor throws for a string it does not recognise.
			set { paint.Color = Color.ParseColor(value); }
		}
		
		public Color StrokeColor
		{
			get { return paint.Color; }
			set { paint.Color = value; }
		}

		public void Clear()
		{
			// Clear also resets the recorded bounds and lets NonEmpty fire again on the next
			// touch.
			path.Rewind();
			signature.Clear();
			Invalidate();
		}

		public void LoadAsBase64(string data)
		{
			signature.LoadAsBase64(data);
			path.Reset();
			// Replay rebuilds the whole path from the loaded strokes and asks the view to repaint
			// through Path2.RefreshView.
			signature.Replay(path);
		}

		public string SaveAsBase64(bool reduceSpace = true)
		{
			return signature.SaveAsBase64(reduceSpace);
		}

		public Task<byte[]> SaveAsPngBytesAsync(int padding = 10)
		{
			// No background is drawn, so pixels outside the strokes stay transparent.
			var b = SaveAsBitmapInternal(padding, false);
			return CompressToPngAsync(b);
		}

		/// <summary>
		/// PNG is lossless, and Android ignores the quality value for that format.
		/// </summary>
		public static async Task<byte[]> CompressToPngAsync(Bitmap bitmap, int quality=60)
		{
			using (var stream = new System.IO.MemoryStream())
			{
				await bitmap.CompressAsync(Bitmap.CompressFormat.Png, quality, stream);
				return stream.ToArray();
			}
		}

		public Bitmap SaveAsBitmap(int padding = 10)
		{
			return SaveAsBitmapInternal(padding, false);
		}

		public Bitmap SaveAsBitmapWithCustomBackground(Drawable background, int padding = 10)
		{
			return SaveAsBitmapInternal(padding, true, background);
		}

		public Bitmap SaveAsBitmapWithAntiCopyBackground(int padding = 10, string backgroundLine1 = "anti-copy",
			string backgroundLine2 = "{0:yyyy-MM-dd HH:mm}", string backgroundLine1Color = "#b0c4de",
			string backgroundLine2Color = "#ffffe0")
		{
			return SaveAsBitmapInternal(padding, true, null, backgroundLine1, backgroundLine2, backgroundLine1Color,
				backgroundLine2Color);
		}

		public Task<byte[]> SaveAsPngBytesWithAntiCopyBackgroundAsync(int padding = 10,
			string backgroundLine1 = "anti-copy", string backgroundLine2 = "{0:yyyy-MM-dd HH:mm}",
			string backgroundLine1Color = "#b0c4de", string backgroundLine2Color = "#ffffe0")
		{
			var b = SaveAsBitmapInternal(padding, true, null, backgroundLine1, backgroundLine2, backgroundLine1Color,
				backgroundLine2Color);
			return CompressToPngAsync(b);
		}

		private Bitmap SaveAsBitmapInternal(int padding, bool drawBackground = true, Drawable background = null,
			string backgroundLine1 = null, string backgroundLine2 = null, string backgroundLine1Color = null,
			string backgroundLine2Color = null)
		{
			// An empty drawing yields a 1x1 transparent bitmap instead of a zero-sized one.
			if (path.IsEmpty)
			{
				return Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
			}

			float left, top, right, bottom;
			signature.ComputeBounds(out left, out top, out right, out bottom);
			var bounds = new RectF(left, top, right, bottom);

			var offsetPath = new Path(path);
			// The path and the bounds are shifted so the drawing starts at padding. For example,
			// bounds (40,30)-(140,80) with padding 10 are shifted by (-30,-20) to
			// (10,10)-(110,60), which gives a 120x70 bitmap.
			offsetPath.Offset(-bounds.Left + padding, -bounds.Top + padding);
			bounds.Offset(-bounds.Left + padding, -bounds.Top + padding);

			var bitmap = Bitmap.CreateBitmap((int) bounds.Right + padding, (int) bounds.Bottom + padding,
				Bitmap.Config.Argb8888);
			Drawable bg = null;
			if (drawBackground)
			{
				// A caller-supplied drawable takes precedence; the tiled text background is
				// created only when none is given.
				bg = background ??
					 CreateAntiCopyBackground(backgroundLine1, backgroundLine2, backgroundLine1Color,
						 backgroundLine2Color);
			}
			using (var canvas = new Canvas(bitmap))
			{
				if (bg != null)
				{
					bg.SetBounds(0, 0, (int)bounds.Right + padding, (int)bounds.Bottom + padding);
					bg.Draw(canvas);
				}

				canvas.DrawPath(offsetPath, paint);
			}
			offsetPath.Dispose();
		    // Only a background created here is disposed; a drawable passed in remains owned by
		    // the caller.
		    if (bg != null && background == null)
		        bg.Dispose();
			return bitmap;
		}

		private void FireNonEmpty()
		{
			var handler = NonEmpty;
			if (handler != null)
				handler(this, new EventArgs());
		}

		private BitmapDrawable CreateAntiCopyBackground(string backgroundLine1, string backgroundLine2,
			string backgroundLine1Color, string backgroundLine2Color)
		{
			// Builds a 200x100 opaque tile (Rgb565 has no alpha) that is repeated across the whole
			// export.
			var b = Bitmap.CreateBitmap(200, 100, Bitmap.Config.Rgb565);
			using (var pb2 = new Paint(PaintFlags.FilterBitmap))
			{
				pb2.SetStyle(Paint.Style.Stroke);
				pb2.Color = Color.ParseColor(backgroundLine1Color);
				pb2.TextSize = 22;
				pb2.StrokeWidth = 2;
				using (var c = new Canvas(b))
				{
					c.DrawColor(Color.ParseColor(backgroundLine2Color));
					using (var myPath = new Path())
					{
						myPath.MoveTo(20, 60);
						myPath.LineTo(200, 20);
						// Each line is a format string that receives the current time as {0}. Both
						// lines follow the same diagonal, with the second offset 22 pixels, and a
						// malformed placeholder throws FormatException.
						c.DrawTextOnPath(string.Format(backgroundLine1, DateTime.Now), myPath, 0, 0, pb2);
						c.DrawTextOnPath(string.Format(backgroundLine2, DateTime.Now), myPath, 0, 22, pb2);
					}
				}
			}
			var result = new BitmapDrawable(b);
			result.SetTileModeXY(Shader.TileMode.Repeat, Shader.TileMode.Repeat);
			return result;
		}

		protected override void OnDraw(Canvas canvas)
		{
			canvas.DrawPath(path, paint);
		}

		public override bool OnTouchEvent(MotionEvent ev)
		{
			// Cancel and multi-pointer actions are not handled here, and returning false leaves
			// them to other handlers.
			if (ev.Action != MotionEventActions.Down && ev.Action != MotionEventActions.Up &&
				ev.Action != MotionEventActions.Move)
			{
				return false;
			}
			var te = new TouchEvent(ev);
			// A fresh Path2 per event holds only this event's segments, so the invalidated
			// rectangle covers just the new ink.
			var path2 = new Path2(this);
			signature.OnTouch(te, path2);

			path.AddPath(path2);

			RectF rectF = new RectF();
			path2.ComputeBounds(rectF, true);
			// The rectangle is widened by the stroke width so the round caps and joins at the
			// edges are repainted too.
			Invalidate((int) (rectF.Left - StrokeWidth), (int) (rectF.Top - StrokeWidth),
				(int) (rectF.Right + StrokeWidth), (int) (rectF.Bottom + StrokeWidth));
			return true;
		}

		protected override IParcelable OnSaveInstanceState()
		{
			var s = new SavedState(base.OnSaveInstanceState());
			// Saved without reduceSpace, so the coordinates stay absolute and the restored drawing
			// keeps its position.
			s.SignatureVector = signature.SaveAsBase64(false);
			return s;
		}

		protected override void OnRestoreInstanceState(IParcelable stateParcelable)
		{
			// State that is not ours is passed straight to the base class.
			var s = stateParcelable as SavedState;
			if (s == null)
			{
				base.OnRestoreInstanceState(stateParcelable);
				return;
			}
			base.OnRestoreInstanceState(s.SuperState);
			if (s.SignatureVector != null)
			{
				LoadAsBase64(s.SignatureVector);
			}
		}

		private class SavedState : BaseSavedState
		{
			public string SignatureVector { get; set; }

			public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
			{
				base.WriteToParcel(dest, flags);
				dest.WriteString(SignatureVector);
			}

			/// <summary>
			/// Reads in the same order WriteToParcel writes: the base state first, then the vector
			/// string.
			/// </summary>
			public SavedState(Parcel source): base(source)
			{
				SignatureVector = source.ReadString();
			}

			public SavedState(IParcelable superState) : base(superState)
			{
			}

			// ReSharper disable once UnusedMember.Local
			[Java.Interop.ExportField("CREATOR")]
			private static SavedStateCreator InitializeCreator()
			{
				return new SavedStateCreator();
			}

			/// <summary>
			/// ExportField publishes the creator as the static CREATOR field, which Android looks
			/// up when it rebuilds a SavedState from a Parcel.
			/// </summary>
			private class SavedStateCreator : Java.Lang.Object, IParcelableCreator
			{
				#region IParcelableCreator implementation
				public Java.Lang.Object CreateFromParcel(Parcel source)
				{
					return new SavedState(source);
				}

				public Java.Lang.Object[] NewArray(int size)
				{
					return new SavedState[size];
				}

				#endregion
			}
		}
	}
}
