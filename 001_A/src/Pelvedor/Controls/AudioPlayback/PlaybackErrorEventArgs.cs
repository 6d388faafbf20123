using System;

namespace Pelvedor.Controls.AudioPlayback
{
    /// <summary>
    /// Raised by the streaming players when a stream cannot be played; Error says why.
    /// </summary>
    public class PlaybackErrorEventArgs : EventArgs
    {
        public PlaybackErrorEventArgs(Exception error)
        {
            Error = error;
        }

        public Exception Error { get; private set; }
    }
}
