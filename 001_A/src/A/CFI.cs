/*
 * EventArgs subclass that carries an int percentage and a string message in plain backing fields,
 * exposed through read-write properties without validation.
 */
namespace A
{
    using System;

    internal sealed class CFI : EventArgs
    {
        private int percentage;
        private string message;

        public CFI()
        {
        }

        /// <summary>
        /// Not range-checked, so any int, including negatives or values above 100, is stored as
        /// given.
        /// </summary>
        public int Percentage
        {
            get
            {
                return this.percentage;
            }
            set
            {
                this.percentage = value;
            }
        }

        /// <summary>
        /// Stays null until set, since the constructor assigns nothing.
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
            }
        }
    }
}
