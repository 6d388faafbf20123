/*
 * Holds an immutable pair of two generic values with value equality. Both readonly fields are set
 * by the constructor, and the ToString, Equals and GetHashCode overrides read them in the same
 * order, so equal pairs always produce equal hashes.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class OAD<TMethod, TParameters>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TMethod _method;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TParameters _parameters;

		public TMethod Method
		{
			get
			{
				return _method;
			}
		}

		public TParameters Parameters
		{
			get
			{
				return _parameters;
			}
		}

		[DebuggerHidden]
		public override string ToString()
		{
			// The field values sit between fixed YAD.A pieces, and a null field adds nothing.
			return new StringBuilder().Append(YAD.A(543914)).Append(_method).Append(YAD.A(543937))
				.Append(_parameters)
				.Append(YAD.A(533695))
				.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			// Null or any object of another closed type fails the as cast and compares unequal.
			OAD<TMethod, TParameters> other = value as OAD<TMethod, TParameters>;
			if (other != null && global::System.Collections.Generic.EqualityComparer<TMethod>.Default.Equals(_method, other._method))
			{
				return global::System.Collections.Generic.EqualityComparer<TParameters>.Default.Equals(_parameters, other._parameters);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The result is m*(m*seed + h1) + h2 with m = -1521134295, wrapping on overflow, and
			// each null field contributes 0.
			int hash = -3967964;
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TMethod>.Default.GetHashCode(_method);
			return -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TParameters>.Default.GetHashCode(_parameters);
		}

		[DebuggerHidden]
		public OAD(TMethod method, TParameters parameters)
		{
			_method = method;
			_parameters = parameters;
		}
	}
}
