// Stand-in for Mono.Android's Java.Lang.Throwable: a Java exception seen from .NET.
using System;

namespace Java.Lang
{
	public partial class Throwable : System.Exception
	{
		public Throwable()
		{
		}

		public Throwable(string message) : base(message)
		{
		}

		public Throwable(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
