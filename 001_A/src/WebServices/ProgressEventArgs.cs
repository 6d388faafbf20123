/*
 * Reports a progress percentage and an optional message to event handlers, both fixed at
 * construction.
 */
using System;

namespace WebServices
{
	internal sealed class ProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Defaults the message to an empty string rather than null.
		/// </summary>
		public ProgressEventArgs(int percentage) : this(percentage, string.Empty)
		{
		}

		public ProgressEventArgs(int percentage, string message)
		{
			Percentage = percentage;
			Message = message;
		}

		internal int Percentage
		{
			get;
			private set;
		}

		internal string Message
		{
			get;
			private set;
		}
	}
}
