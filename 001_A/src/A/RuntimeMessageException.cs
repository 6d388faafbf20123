/*
 * An exception type that reports exactly the text it was constructed with, storing it in its own
 * field instead of the base message.
 */
using A;

#pragma warning disable 1591

namespace A
{
    internal sealed class RuntimeMessageException : System.Exception
    {
        string message;

        public RuntimeMessageException() : this(HDQ.J(481177)) { }
        public RuntimeMessageException(string message)
        {
            this.message = message;
        }
        /// <summary>
        /// Returns the stored field directly, so a null constructor argument yields a null Message.
        /// </summary>
        public override string Message
        {
            get
            {
                return message;
            }
        }
    }
}

#pragma warning restore 1591
