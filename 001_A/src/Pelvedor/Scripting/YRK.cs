namespace Pelvedor.Scripting
{
	using Pelvedor;
    using System;

    /// <summary>
	/// YRK pushes a text value to a control through a callback.
	/// </summary>
	sealed partial class YRK : ARK
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="YRK"/> class.
        /// </summary>
        /// <param name="control">The current control</param>
        /// <param name="textMethod">The text script method</param>
        /// <param name="callback">Action callback</param>
        public YRK(Pelvedor.Scripting.ControlProxy control, FNK textMethod, Action<Pelvedor.Scripting.ControlProxy, object, bool> callback)
            : base(control, textMethod)
		{
            // The callback is checked once here, so T and R invoke it without a null test.
            ACK.T(callback);
            callback_ = callback;
		}

        /// <summary>
        /// Pushes the evaluated value to the control through 'callback_'.
        /// </summary>
        /// <param name="dataObject">Data object.</param>
        public override void T(object dataObject)
        {
            // The third argument tells the callback which pass called it: false here, true from R.
            callback_(J, lat_.Evaluate(dataObject), false);
        }

        /// <summary>
        /// Sets the content of the control to the new value. Calls 'callback_' internally.
        /// </summary>
        /// <param name="dataObject">Data object.</param>
		public override void R(object dataObject)
		{
            // Same value as T, but flagged true so the callback can treat this as a content
            // update.
            callback_(J, lat_.Evaluate(dataObject), true);
		}
    }
}
