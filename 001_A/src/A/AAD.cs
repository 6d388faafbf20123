/*
 * Holds an immutable pair of values of two generic types and gives it value semantics, so
 * equality, hashing and text all come from the two readonly fields set once in the constructor.
 * Two instances are equal only when both fields match under the default equality comparers, and
 * equal instances then hash alike, so they can serve as dictionary or set keys.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Text;

namespace A
{
	internal sealed class AAD<TParameterPlaceHolder, TParameterName>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TParameterPlaceHolder _parameterPlaceHolder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TParameterName _parameterName;

		public TParameterPlaceHolder parameterPlaceHolder
		{
			get
			{
				return _parameterPlaceHolder;
			}
		}

		public TParameterName parameterName
		{
			get
			{
				return _parameterName;
			}
		}

		[DebuggerHidden]
		public override string ToString()
		{
			// Fixed pieces from YAD.A are wrapped around each field, and a null field adds nothing
			// between its surrounding pieces.
			return new StringBuilder().Append(YAD.A(540681)).Append(_parameterPlaceHolder).Append(YAD.A(540732))
				.Append(_parameterName)
				.Append(YAD.A(533695))
				.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			// The as cast gives null for null or for any other type, including other type
			// arguments, so those cases return false.
			AAD<TParameterPlaceHolder, TParameterName> other = value as AAD<TParameterPlaceHolder, TParameterName>;
			if (other != null && global::System.Collections.Generic.EqualityComparer<TParameterPlaceHolder>.Default.Equals(_parameterPlaceHolder, other._parameterPlaceHolder))
			{
				return global::System.Collections.Generic.EqualityComparer<TParameterName>.Default.Equals(_parameterName, other._parameterName);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The result is m*(m*seed + h1) + h2 with m = -1521134295, wrapping on overflow, and a
			// null field contributes 0.
			int hash = -1773848351;
			hash = -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TParameterPlaceHolder>.Default.GetHashCode(_parameterPlaceHolder);
			return -1521134295 * hash + global::System.Collections.Generic.EqualityComparer<TParameterName>.Default.GetHashCode(_parameterName);
		}

		[DebuggerHidden]
		public AAD(TParameterPlaceHolder parameterPlaceHolder, TParameterName parameterName)
		{
			_parameterPlaceHolder = parameterPlaceHolder;
			_parameterName = parameterName;
		}
	}
}
