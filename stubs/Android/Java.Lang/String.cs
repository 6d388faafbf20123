// Stand-in for Mono.Android's Java.Lang.String: a .NET string as a Java object and char sequence.
using System.Collections;
using System.Collections.Generic;

namespace Java.Lang
{
	public sealed partial class String : Object, ICharSequence
	{
		readonly string value;

		public String(string value)
		{
			this.value = value ?? string.Empty;
		}

		public char CharAt(int index)
		{
			return value[index];
		}

		public int Length()
		{
			return value.Length;
		}

		public ICharSequence SubSequenceFormatted(int start, int end)
		{
			return new String(value.Substring(start, end - start));
		}

		public IEnumerator<char> GetEnumerator()
		{
			return value.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return value;
		}

		public override bool Equals(object obj)
		{
			return obj is String s && s.value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}
	}
}
