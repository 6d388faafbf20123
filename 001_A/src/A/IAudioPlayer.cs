/*
 * Declares an audio player that extends GQ. It exposes the current and next track, the repeat
 * mode, playback flags and an error message, accepts transport commands, and raises an event when
 * its current source changes.
 */
using System;
using Pelvedor.Services;

namespace A
{
	internal interface IAudioPlayer : GQ
	{
		GGU RepeatMode { get; set; }

		GQ CurrentSource { get; }

		EST CurrentTrack { get; }

		EST NextTrack { get; }

		string Title { get; }

		string Artist { get; }

		bool IsPlaying { get; }

		bool IsPaused { get; }

		bool IsBuffering { get; }

		bool CanSkipNext { get; }

		bool CanSkipPrevious { get; }

		string ErrorMessage { get; }

		event EventHandler<CurrentAudioSourceChangedEventArgs> CurrentAudioSourceChanged;

		void Play(EST track, GGU mode);

		void Pause();

		void Resume();

		void Stop();

		void Next();

		void Previous();
	}
}
