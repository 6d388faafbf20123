/*
 * Event arguments that carry an old and a new value of type T, both freely readable and settable.
 */
using System;

namespace A
{
	internal sealed class KDC<T> : EventArgs
	{
		private T oldValue;
		private T newValue;

		public T New
		{
			get
			{
				return this.newValue;
			}
			set
			{
				this.newValue = value;
			}
		}

		public T Old
		{
			get
			{
				return this.oldValue;
			}
			set
			{
				this.oldValue = value;
			}
		}
	}
}
