/*
 * Declares a generic animator over items of type T. Show, Hide and both Animate overloads take
 * optional items, and five events pass the item in DataEventArgs<T>. AnimationViewDelegate maps an
 * item to the Android View that gets animated.
 */
using System;

namespace Pelvedor.Components.Animation
{
    internal interface IAnimator<T>
    {
        event EventHandler<DataEventArgs<T>> OnDisplay;
        event EventHandler<DataEventArgs<T>> OnShow;
        event EventHandler<DataEventArgs<T>> OnShown;
        event EventHandler<DataEventArgs<T>> OnHide;
        event EventHandler<DataEventArgs<T>> OnHidden;

        Func<T, global::Android.Views.View> AnimationViewDelegate { get; set; }

        string AnimationId { get; }

        /// <summary>
        /// Optional defaults declared here are bound at each call site that goes through this
        /// interface, so omitted items become default(T), which is null for reference types.
        /// </summary>
        void Show(T objectToShow = default(T), string animationId = null);

        void Hide(T objectToHide = default(T), string animationId = null);

        void Animate(T objectToShow = default(T), T objectToHide = default(T));

        void Animate(string animation, T objectToShow = default(T), T objectToHide = default(T));
    }
}
