/*
 * Declares a controller that shows, hides and transitions items of type T, raising an event for
 * each phase. AnimationViewDelegate maps an item to the View that is animated.
 */
using System;
using System.Linq;

using Android.Views;
using Pelvedor;

namespace A
{
	#region interface
	internal interface IAnimationController<T>
	{
		event EventHandler<DataEventArgs<T>> Showing;

		event EventHandler<DataEventArgs<T>> Shown;

		event EventHandler<DataEventArgs<T>> Hiding;

		event EventHandler<DataEventArgs<T>> Hidden;

		event EventHandler<DataEventArgs<T>> Transitioned;

		Func<T, View> AnimationViewDelegate { get; set; }

		string AnimationId { get; }

		/// <summary>
		/// With the defaults, item is default(T), which is null for reference types, and
		/// animationId is null.
		/// </summary>
		void Show(T item = default(T), string animationId = null);

		void Hide(T item = default(T), string animationId = null);

		void Transition(T from = default(T), T to = default(T));

		void Transition(string animationId, T from = default(T), T to = default(T));
	} 
	#endregion
}
