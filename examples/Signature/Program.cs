// Draws two strokes on a signature pad through its touch handler, prints them as Base64, loads that into a
// second pad, and writes the second pad's plain and anti-copy PNG to the two paths given.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Valvonix.Signature.Droid;

internal static class Program
{
	private static async Task<int> Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: dotnet run --project examples/Signature -- plain.png anticopy.png");
			return 2;
		}
		var pad = new SignatureView(new ContextWrapper(null), null);
		Stroke(pad, 20, 80, 60, 20, 100, 90, 140, 30, 180, 70);
		Stroke(pad, 30, 110, 190, 115);
		string base64 = pad.SaveAsBase64();
		Console.WriteLine(base64);

		var copy = new SignatureView(new ContextWrapper(null), null);
		copy.LoadAsBase64(base64);
		File.WriteAllBytes(args[0], await copy.SaveAsPngBytesAsync());
		File.WriteAllBytes(args[1], await copy.SaveAsPngBytesWithAntiCopyBackgroundAsync());
		Console.WriteLine("wrote " + args[0] + " and " + args[1]);
		return 0;
	}

	/// <summary>A finger down at the first x,y pair, one move that batches the middle pairs as its history,
	/// and up at the last pair.</summary>
	private static void Stroke(View view, params float[] xy)
	{
		int last = xy.Length - 2;
		view.OnTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, xy[0], xy[1], 0));
		MotionEvent move = MotionEvent.Obtain(0, 10, MotionEventActions.Move, xy[2], xy[3], 0);
		for (int i = 4; i < last; i += 2)
			move.AddBatch(10 + i, xy[i], xy[i + 1], 1, 1, 0);
		view.OnTouchEvent(move);
		view.OnTouchEvent(MotionEvent.Obtain(0, 100, MotionEventActions.Up, xy[last], xy[last + 1], 0));
	}
}
