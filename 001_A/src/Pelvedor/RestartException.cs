/*
 * Exception that carries a message plus a drawing number string in an internal property.
 */
using System;

namespace Pelvedor
{
	class RestartException : Exception
	{
		internal string DrawingNumber
		{
			get;
			set;
		}

		public RestartException (string message, string drawingNo) : base (message)
		{
			this.DrawingNumber = drawingNo;
		}
	}
}
