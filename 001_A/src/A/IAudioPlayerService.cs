/*
 * Contract for an audio player service that is itself an ET and exposes an inner Player. It tracks
 * current and previous JGQ sources, title and artist, playback state flags and a status text, and
 * raises CurrentAudioSourceChanged when the source changes. Play takes both a source and a ZEQ
 * downloader, and the remaining methods control playback and move between sources.
 */
namespace A
{
    interface IAudioPlayerService : ET
    {
        ZEQ Downloader
        {
            get;
            set;
        }
        ET Player { get; }
        JGQ CurrentSource
        {
            get;
        }
        JGQ PreviousSource
        {
            get;
        }
        string Title
        {
            get;
        }
        string Artist
        {
            get;
        }
        bool IsPlaying
        {
            get;
        }
        bool IsPaused
        {
            get;
        }
        bool IsStreaming
        {
            get;
        }
        bool CanPlay { get; }
        bool IsPrepared { get; }
        string StatusText
        {
            get;
        }
        event System.EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;
        void Play(JGQ source, ZEQ downloader);
        void Pause();
        void Resume();
        void Stop();
        void Next();
        void Previous();
    }
}
