// Stand-in for Mono.Android's Java.Lang.Runnable: an IRunnable over a .NET action.
using System;

namespace Java.Lang
{
	public partial class Runnable : Object, IRunnable
	{
		readonly Action handler;

		public Runnable()
		{
		}

		public Runnable(Action handler)
		{
			this.handler = handler;
		}

		public virtual void Run()
		{
			handler?.Invoke();
		}
	}
}
