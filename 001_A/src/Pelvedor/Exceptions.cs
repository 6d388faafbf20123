using System;

namespace Pelvedor
{
    namespace Exceptions
    {
       
        #region Class: SourceObjectException

        /// <summary>
        /// Custom exception for declaring illegal Source/Destination Object Types to a method.
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once ClassNeverInstantiated.Global
        sealed class SourceObjectException : Exception
        {
            /// <summary>
            /// The exception message.
            /// </summary>
            string _message;

            #region Constructor

            #region Public

            /// <summary>
            /// Initializes a new instance of the <see cref="SourceObjectException"/> class.
            /// </summary>
            public SourceObjectException() : this("Source Object must be a specific type.")
            {
            }

            #endregion

            #region With Message

            /// <summary>
            /// Builds an instance of the <see cref="SourceObjectException" /> using
            /// <paramref name="message" /> as the base Exception message.
            /// </summary>
            /// <param name="message">The exception message.</param>
            public SourceObjectException(string message)
            {
                // The base Exception is built without a message, so the Message override below is
                // the only place this text is exposed.
                _message = message;
            }

            #endregion

            #endregion
            #region Properties

            /// <summary>
            /// Message for the instance of this <see cref="Exception" />.
            /// </summary>
            public override string Message
            {
                // Overrides the base message; a null passed to the message constructor is returned
                // as null here.
                get
                {
                    return _message;
                }
            }

            #endregion
        }
        #endregion

        #region Class: DatabaseException|

        


        /// <summary>
        /// Custom Database error
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        // ReSharper disable once ClassNeverInstantiated.Global
        sealed class DatabaseException : Exception
        {
            /// <summary>
            /// The drawing number.
            /// </summary>
            string _drawingNumber;

            #region Constructor

            /// <summary>
            /// Creates an instance of the <see cref="DatabaseException" /> using <paramref
            /// name="message" /> as the Exception message.
            /// </summary>
            /// <param name="message">The exception message.</param>
            /// <param name="drawingNumber">The drawing number.</param>
            public DatabaseException(string message, string drawingNumber) : base(message)
            {
                // Stored through the property, so the setter is the single point that writes the
                // drawing number.
                DrawingNumber = drawingNumber;
            }

            #endregion
            #region Properties

            /// <summary>
            /// Gets or sets the drawing number.
            /// </summary>
            /// <value>The drawing number.</value>
            internal string DrawingNumber
            {
                get
                {
                    // Null when the caller passed none; nothing here validates it.
                    return _drawingNumber;
                }
                set
                {
                    _drawingNumber = value;
                }
            }

            #endregion
        }

        #endregion
    }
}
