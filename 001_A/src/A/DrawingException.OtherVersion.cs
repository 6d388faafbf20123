/*
 * Exception that carries a drawing number beside its message. The constructor stores the number
 * through an internal property that assembly code can read or replace.
 */
using System;

namespace A
{
    internal sealed class DrawingException : Exception
    {
        private string drawingNumber;

        public DrawingException(string message, string drawingNumber) : base(message)
        {
            DrawingNumber = drawingNumber;
        }

        internal string DrawingNumber
        {
            get
            {
                return drawingNumber;
            }
            set
            {
                drawingNumber = value;
            }
        }

    }
}
