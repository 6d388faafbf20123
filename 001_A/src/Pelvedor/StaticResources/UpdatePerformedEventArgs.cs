namespace Pelvedor.StaticResources
{
    /// <summary>
    /// Represents the arguments of an update that has been performed.
    /// </summary>
    internal sealed class UpdatePerformedEventArgs
    {
        /// <summary>
        /// Gets or sets the drawing number.
        /// </summary>
        /// <value>The drawing number.</value>
        string _drawingNumber;

        /// <summary>
        /// Gets or sets the flag determining whether a full update must
        /// be performed or not.
        /// </summary>
        /// <value>The force Full update.</value>
        bool _forceFullUpdate;

        /// <summary>
        /// Gets or sets the flag determining whether the App must automatically
        /// be restarted after installing the updates.
        /// </summary>
        /// <value>The new app version.</value>
        bool _shouldAutoRestart;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePerformedEventArgs"/> class.
        /// </summary>
        /// <param name="drawingNumber">Drawing number.</param>
        public UpdatePerformedEventArgs(string drawingNumber)
            : this(drawingNumber, false, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatePerformedEventArgs"/> class.
        /// </summary>
        /// <param name="drawingNumber">Drawing number.</param>
        /// <param name="forceFullUpdate">If set to <c>true</c> force full Update.</param>
        /// <param name="shouldAutoRestart">If set to <c>true</c> should automatically restart after the update.</param>
        public UpdatePerformedEventArgs(string drawingNumber, bool forceFullUpdate, bool shouldAutoRestart)
        {
            // All three values are fixed here, since the setters are private.
            DrawingNumber = drawingNumber;
            ForceFullUpdate = forceFullUpdate;
            ShouldAutoRestart = shouldAutoRestart;
        }

        /// <summary>
        /// Gets or sets the drawing number.
        /// </summary>
        /// <value>The drawing number.</value>
        internal string DrawingNumber
        {
            get
            {
                return _drawingNumber;
            }

            private set
            {
                _drawingNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UpdatePerformedEventArgs"/> 
        /// force full update.
        /// </summary>
        /// <value><c>true</c> if force full update; otherwise, <c>false</c>.</value>
        internal bool ForceFullUpdate
        {
            get
            {
                return _forceFullUpdate;
            }

            private set
            {
                _forceFullUpdate = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="UpdatePerformedEventArgs"/> should auto restart.
        /// </summary>
        /// <value><c>true</c> if should auto restart; otherwise, <c>false</c>.</value>
        internal bool ShouldAutoRestart
        {
            get
            {
                return _shouldAutoRestart;
            }

            private set
            {
                _shouldAutoRestart = value;
            }
        }
    }
}
