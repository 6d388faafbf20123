using System;
namespace A
{
	internal sealed class ApplicationItemChangedEventArgs : EventArgs
	{
		private SXH oldApplicationItem;

		private SXH newApplicationItem;

		private ZLZ arguments;

		public ApplicationItemChangedEventArgs(SXH oldApplicationItem, SXH newApplicationItem)
		{
			OldApplicationItem = oldApplicationItem;
			NewApplicationItem = newApplicationItem;
			// Created up front so WithArgument can always add to it; the private setter keeps this
			// one instance for the event's whole life.
			Arguments = new ZLZ();
		}

		internal SXH OldApplicationItem
		{
			get
			{
				return oldApplicationItem;
			}
			private set
			{
				oldApplicationItem = value;
			}
		}

		internal SXH NewApplicationItem
		{
			get
			{
				return newApplicationItem;
			}
			private set
			{
				newApplicationItem = value;
			}
		}

		internal ZLZ Arguments
		{
			get
			{
				return arguments;
			}
			private set
			{
				arguments = value;
			}
		}

		/// <summary>
		/// Returns the same instance, so several arguments can be chained in one expression.
		/// </summary>
		internal ApplicationItemChangedEventArgs WithArgument(string name, object value)
		{
			GIZ.Z(YWC.H(141808), name);
			Arguments.Z(name, value);
			return this;
		}
	}
}
