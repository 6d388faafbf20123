/*
 * Carries an audio state change to event handlers, pairing the new state with the one it replaced.
 */
using System;

namespace Pelvedor
{
    public class AudioStateChangedEventArgs : EventArgs
    {
        public readonly AudioState Previous;
        public readonly AudioState State;

        public AudioStateChangedEventArgs(AudioState state, AudioState previous)
        {
            Previous = previous;
            State = state;
        }
    }
}
