/*
 * Carries event data for a change of current audio source, holding the source before and after the
 * change; both are set together through the internal constructor, while only NewAudioSource can be
 * reassigned afterwards by code in the same assembly.
 */
using System;
using System.Diagnostics;

namespace Pelvedor.Services
{
    /// <summary>
    /// The debugger shows both sources in one line.
    /// </summary>
    [Serializable, DebuggerDisplay("Previous: '{PreviousAudioSource}' " +
                                   "New: '{NewAudioSource}' ")]

    class CurrentAudioSourceChangedEventArgs : EventArgs
    {
        internal AudioSource PreviousAudioSource { get; private set; }
        internal AudioSource NewAudioSource { get; set; }

        CurrentAudioSourceChangedEventArgs()
        { }
        internal CurrentAudioSourceChangedEventArgs(AudioSource previousAudioSource, AudioSource newAudioSource) : this()
        {
            PreviousAudioSource = previousAudioSource;
            NewAudioSource = newAudioSource;
        }
    }
}
