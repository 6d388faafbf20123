/*
 * Declares a playable audio source: a settable AudioPlaybackState, capability and buffering flags,
 * title texts, a stream URL, transport commands, a Changed event and per-button state updates on
 * MHD buttons.
 */
using System;

using Android.Support.V4.Widget;
using Android.Views;

using A;

using static Android.Support.V4.Widget.SlidingPaneLayout;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace A
{
		#region interface
		/// <summary>
		/// Stopped is 0, so default(AudioPlaybackState) is Stopped.
		/// </summary>
		internal enum AudioPlaybackState
		{
			Stopped,
			Playing,
			Paused
		}

		internal interface IAudioSource: VKD
		{
			AudioPlaybackState State { get; set; }

			VKD Controller { get; }

			MHD PrimaryButton { get; }

			MHD SecondaryButton { get; }

			string Title { get; }

			string Subtitle { get; }

			bool CanPlay { get; }

			bool CanPause { get; }

			bool CanSeek { get; }

			bool IsLive { get; }

			bool IsBuffering { get; }

			string StreamUrl { get; }

			event EventHandler<CurrentAudioSourceChangedEventArgs> Changed;

			void SetButtonState
			(
			  MHD button,

			  AudioPlaybackState state
			);

			void Play();

			void Pause();

			void Stop();

			void Next();

			void Previous();
		} 
		#endregion
}
