/*
 * Contract for an audio player that is itself an EC and exposes an EC Parent. It tracks the
 * current and next QWR sources, playback and buffering flags and an error message, and has a
 * CurrentAudioSourceChanged event.
 */
using System;
using Pelvedor.Services;

namespace A
{
    internal interface IAudioPlayer : EC
    {
        RepeatMode RepeatMode { get; set; }
        EC Parent { get; }
        QWR CurrentSource { get; }
        QWR NextSource { get; }
        string Title { get; }
        string Artist { get; }
        bool IsPlaying { get; }
        bool IsPaused { get; }
        bool IsBuffering { get; }
        bool CanPlayNext { get; }
        bool CanPlayPrevious { get; }
        string ErrorMessage { get; }

        event EventHandler<CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;

        void Play(QWR source, RepeatMode repeatMode);
        void Pause();
        void Resume();
        void Stop();
        void Next();
        void Previous();
    }
}
