/*
 * Declares a generic display contract that raises five events carrying DataEventArgs of the input
 * type. It also exposes an animation view delegate and identifier, plus operations with optional
 * arguments.
 */
using Pelvedor;
using System;

namespace A {
	internal interface WFB<I> {
		event EventHandler<DataEventArgs<I>> DisplaySuccess;
		event EventHandler<DataEventArgs<I>> DisplayFailure;
		event EventHandler<DataEventArgs<I>> DisplayCacheMiss;
		event EventHandler<DataEventArgs<I>> DisplayFinished;
		event EventHandler<DataEventArgs<I>> DisplayComplete;

		/// <summary>
		/// A delegate that builds an Android view from an input value.
		/// </summary>
		Func<I, Android.Views.View> AnimationViewDelegate { get; set; }

		string AnimationId { get; }

		void SI(I input = default(I), string origin = null);
		void GI(I input = default(I), string origin = null);

		void BI(I input = default(I), I renderInput = default(I));
		/// <summary>
		/// The second overload differs only in its leading string argument.
		/// </summary>
		void BI(string what, I input = default(I), I renderInput = default(I));
	}
}
