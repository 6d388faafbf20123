using System;

namespace Pelvedor.StaticResources
{
    /// <summary>
    /// Defines the <see cref="ProgressEventArgs" />.
    /// </summary>
    internal sealed class ProgressEventArgs : EventArgs
    {
        private int percentage;

        /// <summary>
        /// Null until assigned, so listeners displaying it must handle null.
        /// </summary>
        private string message;

        /// <summary>
        /// Gets or sets the Percentage.
        /// </summary>
        public int Percentage
        {
            get { return this.percentage; }
            // Stored as given; nothing here limits the value to 0 through 100.
            set { this.percentage = value; }
        }

        /// <summary>
        /// Gets or sets the Message.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
