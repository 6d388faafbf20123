namespace A {
    /// <summary>
    /// Interface for executing an animation on a view
    /// </summary>
    internal interface IAnimationExecutor {
        /// <summary>
        /// Execute an animation on a view
        /// </summary>
        /// <param name="animation"></param>
        void Execute(FOL animation);
    }
}
