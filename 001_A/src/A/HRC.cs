namespace A {
    using Pelvedor;
    using Newtonsoft.Json;
    using System;

    /// <summary>
    /// Provides Event Arguments for ModelData Old and New values.
    /// </summary>
    /// <typeparam name="T0">Generic data Type of Event Arguments.</typeparam>
    internal sealed class EOC<T0> : System.EventArgs {
        /// <summary>
        /// Holds the value before the change; the class stores both values and checks neither.
        /// </summary>
        private T0 oldValue;
        private T0 newValue;

        /// <summary>
        /// Old entity 
        /// </summary>
        public T0 Old {
            get { return this.oldValue; }
            set { this.oldValue = value; }
        }
        /// <summary>
        /// New entity.
        /// </summary>
        public T0 New {
            get { return newValue; }
            set { newValue = value; }
        }
    }
    /// <summary>
    /// Exception that carries its own message.
    /// </summary>
    internal sealed class DOC : System.Exception {
        /// <summary>
        /// Message is overridden to return this field, so the text passed here is the one callers
        /// see, not the base exception's.
        /// </summary>
        private string message;

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public DOC() : this(MGB.Q(486428)) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Message</param>
        public DOC(string message) { this.message = message; }
        /// <summary>
        /// Exception message.
        /// </summary>
        public override string Message { get { return this.message; } }
    }
    /// <summary>
    /// Exception that carries the number of the drawing it concerns.
    /// </summary>
    internal sealed class AOC : System.Exception {
        /// <summary>
        /// The drawing number is kept apart from the message so handlers can read it without
        /// parsing the text.
        /// </summary>
        private string drawingNumber;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="drawingNumber">Drawing Number.</param>
        public AOC(string message, string drawingNumber) : base(message) { DrawingNumber = drawingNumber; }


        /// <summary>
        /// Drawing Number.
        /// </summary>
        internal string DrawingNumber {
            get { return this.drawingNumber; }
            set { this.drawingNumber = value; }
        }
    }

}
