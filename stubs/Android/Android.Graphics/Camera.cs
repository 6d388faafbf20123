// Stand-in for Mono.Android's Android.Graphics.Camera: 3D rotations and moves of the drawing plane, seen by a
// camera 576 units (8 inches at 72 per inch) in front of it, and turned into a 2D perspective Matrix. As on Android,
// the 3D y axis points up, and RotateY turns about the downward axis.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace Android.Graphics
{
	public partial class Camera : Java.Lang.Object
	{
		private const float Distance = 576;

		// A 3x4 transform (rotation and translation), row by row.
		private double[] m = Identity();
		private readonly Stack<double[]> saved = new Stack<double[]>();

		private static double[] Identity()
		{
			return new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 };
		}

		public void Save()
		{
			saved.Push((double[])m.Clone());
		}

		public void Restore()
		{
			if (saved.Count == 0)
				throw new InvalidOperationException("Underflow in restore");
			m = saved.Pop();
		}

		/// <summary>m = m * r: the new transform applies to the plane first.</summary>
		private void PreConcat(double[] r)
		{
			var result = new double[12];
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					double v = j == 3 ? m[i * 4 + 3] : 0;
					for (int k = 0; k < 3; k++)
						v += m[i * 4 + k] * r[k * 4 + j];
					result[i * 4 + j] = v;
				}
			}
			m = result;
		}

		private void Rotate(double x, double y, double z, float degrees)
		{
			double a = degrees * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a), t = 1 - c;
			PreConcat(new[]
			{
				t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0,
				t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0,
				t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0,
			});
		}

		public void RotateY(float deg)
		{
			Rotate(0, -1, 0, deg);
		}

		/// <summary>The 2D matrix that maps a point of the plane to where the camera sees it: the plane's (x, -y, 0)
		/// goes through the 3D transform, then is projected by Distance / (Distance + z).</summary>
		public void GetMatrix(Matrix matrix)
		{
			matrix.Native = new SKMatrix(
				(float)m[0], (float)-m[1], (float)m[3],
				(float)-m[4], (float)m[5], (float)-m[7],
				(float)(m[8] / Distance), (float)(-m[9] / Distance), (float)(1 + m[11] / Distance));
		}
	}
}
