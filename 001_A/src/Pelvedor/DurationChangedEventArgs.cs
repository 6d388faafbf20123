using System;

namespace Pelvedor
{
    /// <summary>
    /// Carries the new and the previous playback time (in milliseconds, as the player reports its
    /// position), so handlers can see how far playback moved.
    /// </summary>
    public class DurationChangedEventArgs : EventArgs
    {
        public readonly int Previous;
        public readonly int Duration;

        public DurationChangedEventArgs(int duration, int previous)
        {
            Previous = previous;
            Duration = duration;
        }
    }
}
