/*
 * Declares a single obsolete event that carries an Android View; the attribute only raises
 * warnings and points to IFragmentEvents.
 */
using System;

namespace Pelvedor.Components.Fragments
{
    [Obsolete("Use IFragmentEvents")]
    internal interface IEventFragment
    {
        [Obsolete("Use IFragmentEvents")]
        event EventHandler<DataEventArgs<global::Android.Views.View>> OnView;
    }
}
