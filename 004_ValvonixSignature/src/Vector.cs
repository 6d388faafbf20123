/*
 * 2D vector of doubles whose length is cached and cleared by the setters. It can reverse itself
 * into a new vector, resize itself in place while keeping its direction, and measure the angle to
 * another vector as a fraction of π.
 */
using System;

namespace Valvonix.Signature
{
	/// <summary>
	/// A very basic vector implementation
	/// </summary>
	internal class Vector
	{
		private double x;
		private double y;
		/// <summary>
		/// Null means the length must be recomputed on the next read.
		/// </summary>
		private double? length;


		public double X
		{
			get { return x; }
			set
			{
				x = value;
				length = null;
			}
		}

		public double Y
		{
			get { return y; }
			set
			{
				y = value;
				length = null;
			}
		}

		public double Length
		{
			get
			{
				if (length == null)
				{
					length = Math.Sqrt(X*X + Y*Y);
				}
				return length.Value;
			}
		}


		public Vector()
		{
		}


		public Vector(double x, double y)
		{
			this.x = x;
			this.y = y;
		}


		//1 if >=0, -1 otherwise
		public static int Polarity(double e)
		{
			return (e >= 0) ? 1 : -1;
		}


		public Vector Reverse()
		{
			var rv = new Vector(x*(-1), y*(-1));
			return rv;
		}


		public Vector ResizeTo(double newLength)
		{
			// Components within Double.Epsilon of zero are treated as zero.
			bool xEqZero = (x < Double.Epsilon) && (x > -Double.Epsilon);
			bool yEqZero = (y < Double.Epsilon) && (y > -Double.Epsilon);

			if (xEqZero && yEqZero)
			{
				// A zero vector has no direction, so it stays zero.
				length = 0;
			}
			else if (xEqZero)
			{
				length = newLength;
				y = newLength*Polarity(y);
			}
			else if (yEqZero)
			{
				length = newLength;
				x = newLength*Polarity(x);
			}
			else
			{
				// For example, (3,4) resized to 10 gives k = 4/3 and newX = sqrt(100/(25/9)) = 6,
				// so newY = 8.
				var k = Math.Abs(y/x);
				var newX = (float) Math.Sqrt(newLength*newLength/(1 + k*k));
				var newY = k*newX;
				length = newLength;
				x = newX*Polarity(x);
				y = newY*Polarity(y);
			}

			// Unlike Reverse, this changes the vector itself and returns it for chaining.
			return this;
		}


		/// <summary>
		/// Returns the angle between 2 vectors as a fraction of PI.
		/// </summary>
		/// <param name="vectorB"></param>
		/// <returns>0 when one of vectors is null.</returns>
		public double AngleTo(Vector vectorB)
		{
			var divisor = Length*vectorB.Length;
			if (divisor < double.Epsilon && divisor > -double.Epsilon) return 0;

			// For example, (1,0) and (0,1) give acos(0)/π = 0.5.
			return Math.Acos(((x*vectorB.X) + (y*vectorB.Y))/divisor)/Math.PI;
		}
	}
}
