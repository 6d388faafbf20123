/*
 * Exception with a message and a drawing number. The constructor sets the number through an
 * internal read/write property.
 */
using System;

namespace A
{
	internal sealed class DrawingException : Exception
	{
		#region Private members

		private string drawingNumber;

		#endregion

		public DrawingException (string message, string drawingNumber) : base(message)
		{
			this.DrawingNumber = drawingNumber;
		}

		#region Internal properties

		internal string DrawingNumber {
			get { return this.drawingNumber; }
			set { this.drawingNumber = value; }
		}

		#endregion
	}
}
