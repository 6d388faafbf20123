/*
 * Three immutable generic pairs that each hold two values fixed at construction. Equality compares
 * both components with their types' default comparers. Hash codes start from a per-class seed and
 * fold in each component by multiplying by -1521134295 and adding its hash. ToString places the
 * two values between XFY.H text pieces.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace A
{
	/// <summary>
	/// Pair exposed as Constructor and Parameters.
	/// </summary>
	internal sealed class DFY<T0, Y>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 H;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Y jdi;
		[DebuggerHidden]
		public DFY(T0 H, Y a)
		{
			this.H = H;
			this.jdi = a;
		}
		public T0 Constructor
		{
			get { return this.H; }
		}
		public Y Parameters
		{
			get { return this.jdi; }
		}
		[DebuggerHidden]
		public override string ToString()
		{
			StringBuilder a = new StringBuilder();
			// The text comes out as prefix, Constructor, separator, Parameters, suffix; a null
			// component appends nothing.
			StringBuilder d = a.Append(XFY.H(593813));
			StringBuilder e = a.Append(this.H);
			StringBuilder i = a.Append(XFY.H(592426));
			StringBuilder k = a.Append(this.jdi);
			StringBuilder n = a.Append(XFY.H(580654));
			return a.ToString();
		}
		[DebuggerHidden]
		public override bool Equals(object value)
		{
			DFY<T0, Y> a = value as DFY<T0, Y>;
			// The as cast yields null for null input, for other types and for DFY with different
			// type arguments, so all of those compare unequal.
			return ((a != null) && (EqualityComparer<T0>.Default.Equals(this.H, a.H) && EqualityComparer<Y>.Default.Equals(this.jdi, a.jdi)));
		}
		[DebuggerHidden]
		public override int GetHashCode()
		{
			int a = 838985494;
			// Equal pairs always get equal hashes because both sides run the same formula; a null
			// component adds 0, and the arithmetic wraps on overflow in an unchecked context.
			a = -1521134295 * a + EqualityComparer<T0>.Default.GetHashCode(this.H);
			a = -1521134295 * a + EqualityComparer<Y>.Default.GetHashCode(this.jdi);
			return a;
		}
	}
	/// <summary>
	/// Same pattern as DFY, exposing Index and PlainPath, with its own seed and XFY.H pieces.
	/// </summary>
	internal sealed class CFY<T0, Y>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 H;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Y jdj;
		[DebuggerHidden]
		public CFY(T0 H, Y a)
		{
			this.H = H;
			this.jdj = a;
		}
		public T0 Index
		{
			get { return this.H; }
		}
		public Y PlainPath
		{
			get { return this.jdj; }
		}
		[DebuggerHidden]
		public override string ToString()
		{
			StringBuilder a = new StringBuilder();
			StringBuilder d = a.Append(XFY.H(594131));
			StringBuilder e = a.Append(this.H);
			StringBuilder i = a.Append(XFY.H(594152));
			StringBuilder k = a.Append(this.jdj);
			StringBuilder n = a.Append(XFY.H(580654));
			return a.ToString();
		}
		[DebuggerHidden]
		public override bool Equals(object value)
		{
			CFY<T0, Y> a = value as CFY<T0, Y>;
			return ((a != null) && (EqualityComparer<T0>.Default.Equals(this.H, a.H) && EqualityComparer<Y>.Default.Equals(this.jdj, a.jdj)));
		}
		[DebuggerHidden]
		public override int GetHashCode()
		{
			int a = 548938107;
			a = -1521134295 * a + EqualityComparer<T0>.Default.GetHashCode(this.H);
			a = -1521134295 * a + EqualityComparer<Y>.Default.GetHashCode(this.jdj);
			return a;
		}
	}
	/// <summary>
	/// Same pattern again, exposing e and video.
	/// </summary>
	internal sealed class EFY<T0, Y>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 H;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Y jdk;
		[DebuggerHidden]
		public EFY(T0 H, Y a)
		{
			this.H = H;
			this.jdk = a;
		}
		public T0 e
		{
			get { return this.H; }
		}
		public Y video
		{
			get { return this.jdk; }
		}
		[DebuggerHidden]
		public override string ToString()
		{
			StringBuilder a = new StringBuilder();
			StringBuilder d = a.Append(XFY.H(592031));
			StringBuilder f = a.Append(this.H);
			StringBuilder k = a.Append(XFY.H(596090));
			StringBuilder l = a.Append(this.jdk);
			StringBuilder o = a.Append(XFY.H(580654));
			return a.ToString();
		}
		[DebuggerHidden]
		public override bool Equals(object value)
		{
			EFY<T0, Y> a = value as EFY<T0, Y>;
			return ((a != null) && (EqualityComparer<T0>.Default.Equals(this.H, a.H) && EqualityComparer<Y>.Default.Equals(this.jdk, a.jdk)));
		}
		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The multiplier is odd, so for the same component hashes different seeds always give
			// different results.
			int a = -1482188473;
			a = -1521134295 * a + EqualityComparer<T0>.Default.GetHashCode(this.H);
			a = -1521134295 * a + EqualityComparer<Y>.Default.GetHashCode(this.jdk);
			return a;
		}
	}
}
