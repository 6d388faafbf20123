namespace A {
    /// <summary>
    /// Interface for something that has an AutoStart and a Repeat property that can be hooked into a timer 
    /// </summary>
    internal interface IAutoRepeat {
        /// <summary>
        /// AutoStart starts the timer without a call, and Repeat runs it again each time it ends.
        /// </summary>
        bool AutoStart { get; }
        bool Repeat { get; set; }
    }
}
