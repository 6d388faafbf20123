/*
 * Declares a disposable media control view. It raises parameterless events for button clicks and a
 * float for seek requests, and it exposes visibility flags for each button plus seek enabling. It
 * takes track display values and reads back progress and buffering as floats.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Pelvedor.Framework;
using A;

namespace A
{
	#region interface
	
	internal interface IMediaControllerView: IDisposable
	{
		event Action PlayClicked;
		event Action PauseClicked;
		event Action StopClicked;
		event Action NextClicked;
		event Action PreviousClicked;
		event Action FullScreenClicked;
		event Action<float> SeekRequested;
    event Action ShareClicked;
    event Action CloseClicked;
    event Action RepeatClicked;

    View View { get; }
    
		ImageButton PlayButton { get; }

		bool PlayVisible { get; set; }

		bool PauseVisible { get; set; }

		bool StopVisible { get; set; }

		bool NextVisible { get; set; }

		bool PreviousVisible { get; set; }

		bool FullScreenVisible { get; set; }

		bool ShareVisible { get; set; }

		bool SeekEnabled { get; set; }

		/// <summary>
		/// Title, Subtitle, Position, Duration, both text fields, Artist and ImageUrl are
		/// write-only, so callers must keep their own copy of what they set.
		/// </summary>
		string Title { set; }

		string Subtitle { set; }

		float Progress { get; set; }

		TimeSpan Position { set; }

		TimeSpan Duration { set; }

		string PositionText { set; }

		float Buffering { get; set; }

		string DurationText { set; }

		string Artist { set; }

		string ImageUrl { set; }
	} 
	#endregion
}
