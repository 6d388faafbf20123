/*
 * Records strokes as lists of points and turns them into smoothed path segments: each accepted
 * point yields the midpoint between it and the previous midpoint, reached by a quadratic curve
 * whose control point is the previous midpoint. OnTouch handles live input and Replay rebuilds a
 * path from stored strokes; both share prevMidx and stroke, so the calls for a stroke must come as
 * Down, Move and Up in order. Drawn points extend bounds used for export, and strokes serialise to
 * base64 as count-prefixed int32 and float pairs. NonEmpty is raised once until Clear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valvonix.Signature
{
	internal class SignatureBase
	{
		/// <summary>
		/// Bounds start at MaxValue and MinValue so the first point sets all four; until then they
		/// mean nothing.
		/// </summary>
		private float leftBound;
		private float topBound;
		private float rightBound;
		private float bottomBound;

		private readonly List<List<Point>> strokes = new List<List<Point>>();
		private List<Point> stroke;

		/// <summary>
		/// End point of the last segment, where the next segment starts.
		/// </summary>
		private Point prevMidx;
		private Point prevMidx2;

		private bool nonEmptyFired;
		private float strokeWidth;
		public event EventHandler<EventArgs> NonEmpty;

		public float StrokeWidth
		{
			get { return strokeWidth; }
			set
			{
				strokeWidth = value;
				// For example, width 5 gives tolerance 4, and width 1 gives 0.8, which is raised
				// to 1.
				TouchTolerance = Math.Max(1, value*80/100);
			}
		}

		public float TouchTolerance { get; set; }

		public SignatureBase(float strokeWidth)
		{
			StrokeWidth = strokeWidth;
			leftBound = topBound = float.MaxValue;
			rightBound = bottomBound = float.MinValue;
		}

		private void FireNonEmpty()
		{
			EventHandler<EventArgs> handler = NonEmpty;
			if (handler != null) handler(this, new EventArgs());
		}

		private void TouchStart(IPath path2, float x, float y)
		{
			path2.MoveTo(x, y);
			// A dot at the start point leaves a mark even for a tap without movement.
			path2.AddCircle(x, y, StrokeWidth/3);
			prevMidx = prevMidx2 = new Point(x, y);

			UpdateBounds(prevMidx);
		}

		private void TouchEnd(IPath path2, float x, float y)
		{
			var p = new Point(x, y);
			UpdateBounds(p);

			path2.LineTo(x, y);
		}

		private bool TouchMove(IPath path2, Point p, bool isFirstMove)
		{
			float dx = Math.Abs(p.X - prevMidx.X);
			float dy = Math.Abs(p.Y - prevMidx.Y);

			// A point counts only if it moved at least the tolerance on either axis. With
			// tolerance 4, previous midpoint (0,0) and p (3,5), dy 5 passes and the new midpoint
			// is (1.5,2.5).
			if (dx >= TouchTolerance || dy >= TouchTolerance)
			{
				float newMidx = (prevMidx.X + p.X)/2;
				float newMidy = (prevMidx.Y + p.Y)/2;

				if (isFirstMove)
				{
					// The first segment is straight because there is no earlier midpoint to act as
					// a control point.
					path2.LineTo(newMidx, newMidy);
				}
				else
				{
					path2.QuadTo(prevMidx.X, prevMidx.Y, newMidx, newMidy);
				}

				prevMidx2 = prevMidx;
				prevMidx = new Point(newMidx, newMidy);
				UpdateBounds(prevMidx);
				return true;
			}
			return false;
		}


		public void Replay(IPath path)
		{
			foreach (var aStroke in strokes)
			{
				// The first point is the Down point; a stroke with no points throws here.
				TouchStart(path, aStroke[0].X, aStroke[0].Y);

				stroke = aStroke;

				bool isFirstMove = true;
				// Covers every point after the first, the last one included.
				foreach (var p in stroke.Skip(1).Take(stroke.Count - 1))
				{
					if (TouchMove(path, p, isFirstMove))
						isFirstMove = false;
				}

				var last = stroke.Last();
				TouchEnd(path, last.X, last.Y);
			}

			// NonEmpty is raised only if there is something to show.
			if (strokes.Count > 0 && !nonEmptyFired)
			{
				nonEmptyFired = true;
				FireNonEmpty();
			}

			path.RefreshView();
		}

		public void ComputeBounds(out float left, out float top, out float right, out float bottom)
		{
			left = leftBound;
			right = rightBound;
			top = topBound;
			bottom = bottomBound;
		}

		private void UpdateBounds(Point point)
		{
			float x = point.X;
			if (x < leftBound)
			{
				leftBound = x;
			}
			if (x > rightBound)
			{
				rightBound = x;
			}

			float y = point.Y;
			if (y < topBound)
			{
				topBound = y;
			}
			if (y > bottomBound)
			{
				bottomBound = y;
			}
		}

		public void LoadAsBase64(string data)
		{
			strokes.Clear();
			// Format: int32 stroke count, then for each stroke an int32 point count followed by
			// x,y float pairs. Invalid base64 throws FormatException and truncated data throws
			// EndOfStreamException.
			using (var inStream = new MemoryStream(Convert.FromBase64String(data), false))
			{
				using (var br = new BinaryReader(inStream))
				{
					int nbStrokes = br.ReadInt32();
					for (int i = nbStrokes; i > 0; i--)
					{
						stroke = new List<Point>();
						strokes.Add(stroke);
						int nbPoints = br.ReadInt32();
						for (int j = nbPoints; j > 0; j--)
						{
							var p = new Point(br.ReadSingle(), br.ReadSingle());
							stroke.Add(p);
							UpdateBounds(p);
						}
					}
				}
			}
		}


		public string SaveAsBase64(bool reduceSpace = true)
		{
			float minx = 0, miny = 0;
			// Shifts the points so the smallest x and y become 0; for example, (50,20) and (80,40)
			// are saved as (0,0) and (30,20).
			if (reduceSpace && strokes.Count != 0)
			{
				minx = strokes[0][0].X;
				miny = strokes[0][0].Y;
				foreach (var aStroke in strokes)
				{
					foreach (var point in aStroke)
					{
						if (minx > point.X) minx = point.X;
						if (miny > point.Y) miny = point.Y;
					}
				}
			}

			// Initial capacity estimate of 4 bytes per count and 8 bytes per point; the stream
			// grows if more is written.
			using (var outStream = new MemoryStream(strokes.Sum(s => (2 * s.Count + 1) * 4)))
			{
				using (var bw = new BinaryWriter(outStream))
				{
					bw.Write(strokes.Count);
					foreach (var aStroke in strokes)
					{
						bw.Write(aStroke.Count);
						foreach (var point in aStroke)
						{
							bw.Write(point.X - minx);
							bw.Write(point.Y - miny);
						}
					}
				}
				// MemoryStream.ToArray still works after the writer has closed the stream.
				return Convert.ToBase64String(outStream.ToArray());
			}
		}

		public void Clear()
		{
			strokes.Clear();
			leftBound = topBound = float.MaxValue;
			rightBound = bottomBound = float.MinValue;
			// Resetting the flag lets the next touch raise NonEmpty again.
			nonEmptyFired = false;
		}

		public void OnTouch(ITouchEvent te, IPath path2)
		{
			float x = te.X;
			float y = te.Y;

			if (!nonEmptyFired)
			{
				nonEmptyFired = true;
				FireNonEmpty();
			}

			Point actualPoint;


			switch (te.Action)
			{
				case TouchAction.Down:

					TouchStart(path2, x, y);
					// Each stroke begins with the Down point, and Move uses that single entry to
					// detect its first segment.
					stroke = new List<Point>() {prevMidx};
					strokes.Add(stroke);
					break;

				case TouchAction.Move:
					// Each event draws into a fresh path, so it must first move to the last
					// midpoint to continue from there.
					path2.MoveTo(prevMidx.X, prevMidx.Y);
					foreach (var p in te.TouchHistory)
					{
						if (TouchMove(path2, p, stroke.Count==1))
							stroke.Add(p);
					}

					actualPoint = new Point(x, y);
					// Only points that pass the tolerance are stored, so the saved vector is
					// thinned.
					if (TouchMove(path2, actualPoint, stroke.Count==1))
					{
						stroke.Add(actualPoint);
					}
					break;

				case TouchAction.Up:
					path2.MoveTo(prevMidx.X, prevMidx.Y);
					foreach (var p in te.TouchHistory)
					{
						if (TouchMove(path2, p, stroke.Count==1))
							stroke.Add(p);
					}

					actualPoint = new Point(x, y);
					// The Up point is always stored and joined with a straight line, whatever its
					// distance.
					TouchEnd(path2, x, y);
					stroke.Add(actualPoint);
					break;
			}
		}
	}
}
