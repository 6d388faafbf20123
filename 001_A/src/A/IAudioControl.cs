namespace A {
    /// <summary>
    /// Interface definition for a control that supports audio.
    /// </summary>
    internal interface IAudioControl : OEL {
        // The current playing state
        MediaPlayingState PlayingState { get; set; }
        // Reference to the control providing the audio source
        OEL AudioSource { get; }
        // Selected source data for the control
        FEL SelectedSource { get; }
        // Resolved source data for the control
        FEL ResolvedSource { get; }
        // The url of the current audio item
        string Url { get; }
        // The public url of the current audio item
        string PublicUrl { get; }
        // Whether the control is active
        bool IsActive { get; }
        // Whether the MediaPlayer is paused
        bool IsPaused { get; }
        // Whether the MediaPlayer is in the 'Playing' state
        bool IsPlaying { get; }
        // Whether the MediaPlayer is in the 'Prepared' state
        bool IsPrepared { get; }
        /// <summary>
        /// Whether the current source is streamed rather than played from a local file.
        /// </summary>
        bool IsStreaming { get; }
        // The ID of the app that executes any web service calls initiated by the audio control
        string ApplicationId { get; }
        /// <summary>
        /// Raised when the control switches to a different audio source, so other audio controls
        /// can react.
        /// </summary>
        event System.EventHandler<Pelvedor.Services.CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;
        /// <summary>
        /// Sets the source and the state the player should take for it, such as starting playback
        /// right away.
        /// </summary>
        void SetSource(FEL source, MediaPlayingState state);
        /// <summary>
        /// Play starts the current source, while Resume continues it after a Pause.
        /// </summary>
        void Play();
        void Pause();
        void Stop();
        void Resume();
        /// <summary>
        /// Release frees the player, and after it the control needs a new source before it can play
        /// again.
        /// </summary>
        void Release();
    }
}
