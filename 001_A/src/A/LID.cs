namespace A
{
    /// <summary>
    /// Base class for a lock held on an application item.
    /// </summary>
    abstract class LID
    {
        /// <summary>
        /// Gets a value indicating whether this instance has lock.
        /// </summary>
        /// <value><c>true</c> if this instance has lock; otherwise, <c>false</c>.</value>
        internal abstract bool Z { get; }

        /// <summary>
        /// Gets or sets the locked application item.
        /// </summary>
        /// <value>The locked application item.</value>
        internal Pelvedor.ApplicationItem LockedApplicationItem { get; set; }

        /// <summary>
        /// Q, Y and W are defined by subclasses.
        /// </summary>
        internal abstract bool Q();

        internal abstract bool Y(Pelvedor.ArgumentStore X);

        internal abstract bool W(Pelvedor.ArgumentStore X);
    }
}
