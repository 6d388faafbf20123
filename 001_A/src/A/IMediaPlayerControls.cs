/*
 * Describes a disposable media player control surface: a view whose buttons raise parameterless
 * events for play, pause, stop, next, previous, fullscreen, share, info and close, plus a seek
 * event carrying a float. The owner drives the display by setting state flags, visibility toggles
 * and playback values.
 */
using Android.Views;
using Android.Widget;
using System;

namespace A
{
	interface IMediaPlayerControls : IDisposable
	{
		View View
		{
			get;
		}
		ImageButton ActionButton
		{
			get;
		}

		event Action PlayClicked;
		event Action PauseClicked;
		event Action StopClicked;
		event Action NextClicked;
		event Action PreviousClicked;
		event Action FullscreenClicked;
		event Action<float> SeekRequested;
		event Action ShareClicked;
		event Action CloseClicked;
		event Action InfoClicked;

		bool IsPlaying
		{
			get;
			set;
		}
		bool IsLoading
		{
			get;
			set;
		}
		bool ShowNext
		{
			get;
			set;
		}
		bool ShowPrevious
		{
			get;
			set;
		}
		bool ShowFullscreen
		{
			get;
			set;
		}
		bool ShowShare
		{
			get;
			set;
		}
		bool ShowInfo
		{
			get;
			set;
		}

		bool IsFullscreen
		{
			get;
			set;
		}

		/// <summary>
		/// Several display values are write-only, so the owner must keep its own copy if it needs
		/// to read them back.
		/// </summary>
		string Title
		{
			set;
		}
		float Progress
		{
			get;
			set;
		}
		TimeSpan Position
		{
			set;
		}
		TimeSpan Duration
		{
			set;
		}
		string Subtitle
		{
			set;
		}
		float Buffering
		{
			get;
			set;
		}
		string ImageUrl
		{
			set;
		}
		string PlayText
		{
			set;
		}
		string PauseText
		{
			set;
		}
		string ErrorText
		{
			set;
		}
	}
}
