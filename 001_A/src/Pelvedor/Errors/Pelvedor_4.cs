/*
 * Declares two exception types: one reports a stored message text, defaulting to a string-table
 * entry, and one carries a drawing number beside its base message.
 */
namespace Pelvedor.Errors {
    internal sealed class AppMessageException : System.Exception {
        private string message;
        /// <summary>
        /// With no argument, the message text is looked up in StringTable.
        /// </summary>
        public AppMessageException() : this(StringTable.Get(484599)) {
        }
        public AppMessageException(string message) {
            this.message = message;
        }
        /// <summary>
        /// The text is never passed to the base constructor, so this override is what makes it
        /// visible as Message.
        /// </summary>
        public override string Message {
            get {
                return this.message;
            }
        }
    }
    internal sealed class DrawingException : System.Exception {
        private string drawingNumber;
        /// <summary>
        /// The message goes to the base exception, and the drawing number is stored through the
        /// property setter.
        /// </summary>
        public DrawingException(string message, string drawingNumber) : base(message) {
            DrawingNumber = drawingNumber;
        }
        internal string DrawingNumber {
            get {
                return this.drawingNumber;
            }
            set {
                this.drawingNumber = value;
            }
        }
    }
}
