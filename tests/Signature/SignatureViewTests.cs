using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Valvonix.Signature.Droid;
using Xunit;

namespace Tests.Signature
{
	public class SignatureViewTests
	{
		private static readonly Color Ink = Color.Rgb(30, 117, 170);

		private class Pad : SignatureView
		{
			public Pad() : base(new ContextWrapper(null), null)
			{
			}

			public IParcelable Save()
			{
				return OnSaveInstanceState();
			}

			public void Restore(IParcelable state)
			{
				OnRestoreInstanceState(state);
			}
		}

		private static bool Touch(View view, MotionEventActions action, float x, float y, params float[] history)
		{
			MotionEvent e = MotionEvent.Obtain(0, 0, action, history.Length > 0 ? history[0] : x, history.Length > 0 ? history[1] : y, 0);
			for (int i = 2; i < history.Length; i += 2)
				e.AddBatch(i, history[i], history[i + 1], 1, 1, 0);
			if (history.Length > 0)
				e.AddBatch(history.Length, x, y, 1, 1, 0);
			return view.OnTouchEvent(e);
		}

		/// <summary>Down at 10,10; a move through 30,10 to 60,40; up at 80,40. The stroke bounds are 10..80 by 10..40.</summary>
		private static void DrawStroke(View view)
		{
			Touch(view, MotionEventActions.Down, 10, 10);
			Touch(view, MotionEventActions.Move, 60, 40, 30, 10);
			Touch(view, MotionEventActions.Up, 80, 40);
		}

		/// <summary>The Base64 format: stroke count, then per stroke a point count and X,Y floats.</summary>
		private static List<List<(float X, float Y)>> Strokes(string base64)
		{
			var strokes = new List<List<(float, float)>>();
			using (var br = new BinaryReader(new MemoryStream(Convert.FromBase64String(base64))))
			{
				for (int s = br.ReadInt32(); s > 0; s--)
				{
					var stroke = new List<(float, float)>();
					for (int p = br.ReadInt32(); p > 0; p--)
						stroke.Add((br.ReadSingle(), br.ReadSingle()));
					strokes.Add(stroke);
				}
			}
			return strokes;
		}

		private static bool Near(int argb, Color expected)
		{
			var c = new Color(argb);
			return Math.Abs(c.R - expected.R) <= 8 && Math.Abs(c.G - expected.G) <= 8 && Math.Abs(c.B - expected.B) <= 8;
		}

		// Job 70: a signature field of a form takes the finger's strokes, each kept where it was drawn; its value, which the
		// form's script sends, is the signature as a PNG image of the strokes' bounds plus padding (here 90 by 60 pixels
		// plus 10 on each side), the strokes drawn in the pad's ink where the app's theme has no TextEntryColor.
		[Fact]
		public void ASignatureDrawnInAFormIsTheFieldsValue()
		{
			var app = new AppDefinition();
			var form = app.Add(AppDefinition.Menu, "Sign", "Form",
				"Formbuilder=<layout version=\"1\"><container direction=\"V\"><signature name=\"sig\" height=\"200\" /><button name=\"btnSend\" value=\"Send\" /></container></layout>");
			app.Data.Tables["ApplicationItems"].Columns.Add("Script");
			app.Item(form)["Script"] = "btnSend.click => app.openwebsite(\"http://example.org/signed?\" + sig.value)";
			using var device = new Tests.Device(app);

			var output = device.Run("click Sign", "drag DWSignature[0] 10,10 60,40 100,20", "drag DWSignature[0] 50,10 50,70", "click Send", "tree");

			var value = output.Substring(output.LastIndexOf("DWWebView <http://example.org/signed?data:image/png,") + 52);
			byte[] bytes = Convert.FromBase64String(value.Substring(0, value.IndexOf('>')));
			var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
			Assert.Equal((110, 80), (bitmap.Width, bitmap.Height));
			Assert.Equal((int)Ink, bitmap.GetPixel(10, 10));
		}

		[Fact]
		public void TouchesDrawAndRecordAStrokeAndFireNonEmptyOnceUntilClear()
		{
			var pad = new Pad();
			int nonEmpty = 0;
			pad.NonEmpty += (s, e) => nonEmpty++;

			Assert.True(Touch(pad, MotionEventActions.Down, 10, 10));
			Assert.True(Touch(pad, MotionEventActions.Move, 60, 40, 30, 10));
			Assert.True(Touch(pad, MotionEventActions.Up, 80, 40));
			DrawStroke(pad);

			var strokes = Strokes(pad.SaveAsBase64(false));
			Assert.Equal(2, strokes.Count);
			Assert.Equal(new[] { (10f, 10f), (30f, 10f), (60f, 40f), (80f, 40f) }, strokes[0]);
			Assert.Equal(1, nonEmpty);
			// The stroke's start dot lands at the padding corner of the export.
			Assert.Equal((int)Ink, pad.SaveAsBitmap(10).GetPixel(10, 10));

			pad.Clear();
			DrawStroke(pad);
			Assert.Equal(2, nonEmpty);
		}

		[Fact]
		public void OtherActionsAreDeclined()
		{
			var pad = new Pad();
			int nonEmpty = 0;
			pad.NonEmpty += (s, e) => nonEmpty++;

			Assert.False(Touch(pad, MotionEventActions.Cancel, 10, 10));
			Assert.False(Touch(pad, MotionEventActions.PointerDown, 10, 10));

			Assert.Empty(Strokes(pad.SaveAsBase64()));
			Assert.Equal(0, nonEmpty);
		}

		[Fact]
		public void MovesWithinTheToleranceAreSkippedButTheUpPointIsKept()
		{
			var pad = new Pad();
			Touch(pad, MotionEventActions.Down, 10, 10);
			Touch(pad, MotionEventActions.Move, 13, 13);
			Touch(pad, MotionEventActions.Move, 14, 10);
			Touch(pad, MotionEventActions.Up, 12, 11);

			Assert.Equal(new[] { (10f, 10f), (14f, 10f), (12f, 11f) }, Strokes(pad.SaveAsBase64(false))[0]);
		}

		[Fact]
		public void LoadAsBase64ReplaysTheStrokesIntoAnotherPad()
		{
			var pad = new Pad();
			DrawStroke(pad);
			string saved = pad.SaveAsBase64(false);

			var other = new Pad();
			int nonEmpty = 0;
			other.NonEmpty += (s, e) => nonEmpty++;
			other.LoadAsBase64(saved);

			Assert.Equal(saved, other.SaveAsBase64(false));
			Assert.Equal(1, nonEmpty);
			Bitmap a = pad.SaveAsBitmap(), b = other.SaveAsBitmap();
			Assert.Equal((a.Width, a.Height), (b.Width, b.Height));
			Assert.Equal((int)Ink, b.GetPixel(10, 10));
		}

		[Fact]
		public void ReduceSpaceShiftsTheSmallestXAndYToZero()
		{
			var pad = new Pad();
			DrawStroke(pad);
			Touch(pad, MotionEventActions.Down, 40, 5);
			Touch(pad, MotionEventActions.Up, 90, 5);

			var strokes = Strokes(pad.SaveAsBase64());

			Assert.Equal(new[] { (0f, 5f), (20f, 5f), (50f, 35f), (70f, 35f) }, strokes[0]);
			Assert.Equal(new[] { (30f, 0f), (80f, 0f) }, strokes[1]);
		}

		[Fact]
		public void ClearEmptiesThePad()
		{
			var pad = new Pad();
			DrawStroke(pad);

			pad.Clear();

			Assert.Empty(Strokes(pad.SaveAsBase64()));
			Bitmap b = pad.SaveAsBitmap();
			Assert.Equal((1, 1), (b.Width, b.Height));
		}

		[Fact]
		public async Task PngIsTheStrokeBoundsPlusPaddingOnEachSide()
		{
			var pad = new Pad();
			DrawStroke(pad);

			byte[] png = await pad.SaveAsPngBytesAsync(10);
			Bitmap b = BitmapFactory.DecodeByteArray(png, 0, png.Length);

			Assert.Equal((90, 50), (b.Width, b.Height));
			Assert.Equal((int)Ink, b.GetPixel(10, 10));
			Assert.Equal(0, b.GetPixel(2, 45));
			Bitmap small = pad.SaveAsBitmap(5);
			Assert.Equal((80, 40), (small.Width, small.Height));
		}

		[Fact]
		public async Task AnEmptyPadExportsOnePixel()
		{
			byte[] png = await new Pad().SaveAsPngBytesAsync();

			Bitmap b = BitmapFactory.DecodeByteArray(png, 0, png.Length);
			Assert.Equal((1, 1), (b.Width, b.Height));
		}

		[Fact]
		public async Task AntiCopyBackgroundRepeatsA200By100TileUnderTheStroke()
		{
			var pad = new Pad();
			Touch(pad, MotionEventActions.Down, 0, 0);
			Touch(pad, MotionEventActions.Up, 450, 250);

			Bitmap b = pad.SaveAsBitmapWithAntiCopyBackground(10, "anti-copy", "{0:yyyy}", "#b0c4de", "#ffffe0");
			byte[] png = await pad.SaveAsPngBytesWithAntiCopyBackgroundAsync();

			Bitmap decoded = BitmapFactory.DecodeByteArray(png, 0, png.Length);

			Assert.Equal((470, 270), (b.Width, b.Height));
			Assert.Equal((470, 270), (decoded.Width, decoded.Height));
			// Away from the stroke, each pixel matches the one a tile to the right and a tile below.
			int x = 20, y = 150;
			Assert.Equal(b.GetPixel(x, y), b.GetPixel(x + 200, y));
			Assert.Equal(b.GetPixel(x, y), b.GetPixel(x, y + 100));
			Assert.Equal(b.GetPixel(x + 20, y + 50), b.GetPixel(x + 220, y + 50));
			// The tile is the second line's colour with the first line's text across it (in the tile's 16-bit colours).
			var colours = new HashSet<int>();
			for (int i = 0; i < 200; i++)
				for (int j = 120; j < 220; j++)
					colours.Add(b.GetPixel(i, j));
			Assert.Contains(colours, c => Near(c, Color.ParseColor("#ffffe0")));
			Assert.Contains(colours, c => Near(c, Color.ParseColor("#b0c4de")));
		}

		[Fact]
		public void CustomBackgroundIsDrawnBehindTheStroke()
		{
			var pad = new Pad();
			DrawStroke(pad);

			Bitmap b = pad.SaveAsBitmapWithCustomBackground(new ColorDrawable(Color.Red));

			Assert.Equal((int)Color.Red, b.GetPixel(0, 0));
			Assert.Equal((int)Color.Red, b.GetPixel(89, 49));
			Assert.Equal((int)Ink, b.GetPixel(10, 10));
		}

		[Fact]
		public void SavedStateBringsTheStrokesBackThroughAParcel()
		{
			var pad = new Pad();
			DrawStroke(pad);
			Parcel parcel = Parcel.Obtain();
			parcel.WriteParcelable(pad.Save(), ParcelableWriteFlags.None);

			parcel.SetDataPosition(0);
			var recreated = new Pad();
			recreated.Restore(parcel.ReadParcelable());

			Assert.Equal(pad.SaveAsBase64(false), recreated.SaveAsBase64(false));
		}

		[Fact]
		public void StrokeWidthSetsTheToleranceAndColourSetsTheInk()
		{
			var pad = new Pad();

			pad.StrokeWidth = 1;
			Assert.Equal(1, pad.TouchTolerance);
			pad.StrokeWidth = 10;
			Assert.Equal(8, pad.TouchTolerance);

			pad.StrokeColorString = "#ff0000";
			Assert.Equal(Color.Red, pad.StrokeColor);
			pad.StrokeColor = Color.Rgb(0, 128, 0);
			DrawStroke(pad);
			Assert.Equal((int)Color.Rgb(0, 128, 0), pad.SaveAsBitmap().GetPixel(10, 10));
		}
	}
}
