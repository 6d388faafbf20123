/*
 * Contract for an audio player service that extends AT itself and also exposes a separate Player
 * of type AT. It tracks a current and a previous GAC source within a settable TKC playlist. Play
 * is the only control that takes arguments, a source and a playlist, and CanPlayNext and
 * CanPlayPrevious sit beside PlayNext and PlayPrevious.
 */
using System;
namespace A
{
    internal interface IAudioPlayerService : AT
    {
        TKC Playlist { get; set; }
        AT Player { get; }
        GAC CurrentSource { get; }
        GAC PreviousSource { get; }
        String Title { get; }
        String Subtitle { get; }
        Boolean IsPlaying { get; }
        Boolean IsPaused { get; }
        Boolean IsBuffering { get; }
        Boolean CanPlayNext { get; }
        Boolean CanPlayPrevious { get; }
        /// <summary>
        /// Position is exposed as a string rather than as a numeric or time value, so callers get
        /// it in display form.
        /// </summary>
        String Position { get; }
        event EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;
        void Play(GAC source, TKC playlist);
        void Pause();
        void Resume();
        void Stop();
        void PlayNext();
        void PlayPrevious();
    }
}
