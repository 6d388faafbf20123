/*
 * Progress arguments for a web service call, holding a percentage and a message, both set only
 * through the constructors.
 */
using System;

namespace Pelvedor.DataModel
{
	internal sealed class AMWebserviceProgressEventArgs : EventArgs
	{
		#region Public, instance properties.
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
		#endregion // Public, instance properties.

		#region Constructors and destructor.
		/// <summary>
		/// Passes string.Empty, so Message is not null when only a percentage is given.
		/// </summary>
		public AMWebserviceProgressEventArgs(int percentage)
			: this(percentage, string.Empty)
		{
		}

		public AMWebserviceProgressEventArgs(int percentage, string message)
        {
            Percentage = percentage;
			Message = message;
		}
        #endregion // Constructors and destructor.
    }
}
