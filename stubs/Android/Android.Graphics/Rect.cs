// Stand-in for Mono.Android's Android.Graphics.Rect: a rectangle of int edges.
using System;
using SkiaSharp;

namespace Android.Graphics
{
	public sealed partial class Rect : Java.Lang.Object
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;

		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			Set(left, top, right, bottom);
		}

		public Rect(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public void Set(Rect src)
		{
			Set(src.Left, src.Top, src.Right, src.Bottom);
		}

		public int Width()
		{
			return Right - Left;
		}

		public int Height()
		{
			return Bottom - Top;
		}

		public int CenterX()
		{
			return (Left + Right) >> 1;
		}

		public int CenterY()
		{
			return (Top + Bottom) >> 1;
		}

		public bool IsEmpty
		{
			get { return Left >= Right || Top >= Bottom; }
		}

		public void SetEmpty()
		{
			Set(0, 0, 0, 0);
		}

		public void Offset(int dx, int dy)
		{
			Left += dx;
			Right += dx;
			Top += dy;
			Bottom += dy;
		}

		public void OffsetTo(int newLeft, int newTop)
		{
			Offset(newLeft - Left, newTop - Top);
		}

		public void Inset(int dx, int dy)
		{
			Left += dx;
			Top += dy;
			Right -= dx;
			Bottom -= dy;
		}

		public bool Contains(int x, int y)
		{
			return Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
		}

		/// <summary>Grows this rectangle to enclose r; an empty r changes nothing, an empty this takes r.</summary>
		public void Union(Rect r)
		{
			Union(r.Left, r.Top, r.Right, r.Bottom);
		}

		public void Union(int left, int top, int right, int bottom)
		{
			if (left >= right || top >= bottom)
				return;
			if (IsEmpty)
			{
				Set(left, top, right, bottom);
				return;
			}
			Left = Math.Min(Left, left);
			Top = Math.Min(Top, top);
			Right = Math.Max(Right, right);
			Bottom = Math.Max(Bottom, bottom);
		}

		/// <summary>Sets this to its overlap with the given rectangle when they overlap; else leaves it and returns false.</summary>
		public bool Intersect(int left, int top, int right, int bottom)
		{
			if (Left < right && left < Right && Top < bottom && top < Bottom)
			{
				Set(Math.Max(Left, left), Math.Max(Top, top), Math.Min(Right, right), Math.Min(Bottom, bottom));
				return true;
			}
			return false;
		}

		public bool Intersect(Rect r)
		{
			return Intersect(r.Left, r.Top, r.Right, r.Bottom);
		}

		internal SKRect ToSKRect()
		{
			return new SKRect(Left, Top, Right, Bottom);
		}

		internal SKRectI ToSKRectI()
		{
			return new SKRectI(Left, Top, Right, Bottom);
		}

		public override bool Equals(object obj)
		{
			var r = obj as Rect;
			return r != null && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;
		}

		public override int GetHashCode()
		{
			return ((Left * 31 + Top) * 31 + Right) * 31 + Bottom;
		}

		public override string ToString()
		{
			return "Rect(" + Left + ", " + Top + " - " + Right + ", " + Bottom + ")";
		}
	}
}
