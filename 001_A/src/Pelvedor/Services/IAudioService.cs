using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// Extends IAudioSource and also exposes a settable AudioSource plus a read-only Source of type
	/// IAudioSource. IsPlaying, IsLoading, IsPaused and IsStopped are separate booleans, so the
	/// contract does not make them mutually exclusive, and callers should not assume exactly one is
	/// true. AudioSourceChanged is the documented notification when the current source changes.
	/// </summary>
	internal interface IAudioService : IAudioSource
	{
		#region Properties

		/// <summary>
		/// Gets or sets the current playing audio source
		/// </summary>
		AudioSource AudioSource { get; set; }

		/// <summary>
		/// Gets the current source.
		/// </summary>
		/// <value>The source.</value>
		IAudioSource Source { get; }

		/// <summary>
		/// Gets the next track in the playlist
		/// </summary>
		DWTrack NextTrack { get; }

		/// <summary>
		/// Gets the previous track in the playlist.
		/// </summary>
		DWTrack PreviousTrack { get; }

		/// <summary>
		/// Gets the share message that is displayed with the name of the playing track and playlist.
		/// </summary>
		string ShareMessage { get; }

		/// <summary>
		/// Gets the URL of the album art picture.
		/// </summary>
		string AlbumArtUrl { get; }

		/// <summary>
		/// Gets a value indicating whether this service is playing.
		/// </summary>
		/// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
		bool IsPlaying { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is loading.
		/// </summary>
		/// <value><c>true</c> if this instance is loading; otherwise, <c>false</c>.</value>
		bool IsLoading { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is paused.
		/// </summary>
		/// <value><c>true</c> if this instance is paused; otherwise, <c>false</c>.</value>
		bool IsPaused { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is stopped.
		/// </summary>
		/// <value><c>true</c> if this instance is stopped; otherwise, <c>false</c>.</value>
		bool IsStopped { get; }

		/// <summary>
		/// Gets a value indicating whether the music player is displayed.
		/// </summary>
		/// <value><c>true</c> if this instance is displayed; otherwise, <c>false</c>.</value>
		bool IsMusicPlayerDisplayed { get; }

		/// <summary>
		/// Gets the purchase URL of the current audio source.
		/// </summary>
		string PurchaseUrl { get; }

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the audio source is changed.
		/// </summary>
		event EventHandler<CurrentAudioSourceChangedEventArgs> AudioSourceChanged;

		#endregion

		#region Methods

		/// <summary>
		/// Plays the specified track with the given audio source.
		/// </summary>
		/// <param name="track">The track.</param>
		/// <param name="audioSource">The audio source.</param>
		void Play(DWTrack track, AudioSource audioSource);

		/// <summary>
		/// Shows the player.
		/// </summary>
		void ShowMusicPlayer();

		/// <summary>
		/// Hides the player.
		/// </summary>
		void HideMusicPlayer();

		/// <summary>
		/// Shares the current played item.
		/// </summary>
		void Share();

		/// <summary>
		/// Buys the current played item.
		/// </summary>
		void Buy();

		/// <summary>
		/// Marks the currend played item as "Liked".
		/// </summary>
		void Like();

		#endregion
	}
}
