// Stand-in for Mono.Android's Java.Lang.ICharSequence: readable text.
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Lang
{
	public partial interface ICharSequence : IJavaObject, IEnumerable<char>
	{
		char CharAt(int index);

		int Length();

		ICharSequence SubSequenceFormatted(int start, int end);

		string ToString();
	}
}
