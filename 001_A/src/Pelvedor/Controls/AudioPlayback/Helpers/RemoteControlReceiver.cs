using Android.App;
using Android.Content;
using Android.Views;

using Pelvedor.IoC;
using Pelvedor.Services;

namespace Pelvedor.Controls.AudioPlayback.Helpers
{
	/// <summary>
	/// Receives the media button broadcasts (headset and remote control keys) that AudioService
	/// registers it for through AudioManager.RegisterMediaButtonEventReceiver, and hands each key
	/// press to the audio service.
	/// </summary>
	[BroadcastReceiver]
	[IntentFilter(new[] { Intent.ActionMediaButton })]
	internal class RemoteControlReceiver : BroadcastReceiver
	{
		public RemoteControlReceiver (System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public RemoteControlReceiver() : base()
		{
		}

		public override void OnReceive (Context context, Intent intent)
		{
			if (!Intent.ActionMediaButton.Equals (intent.Action))
			{
				return;
			}

			var keyEvent = intent.Extras?.GetParcelable (Intent.ExtraKeyEvent) as KeyEvent;
			// A key sends one broadcast when it goes down and one when it goes up; only the
			// first acts.
			if (keyEvent == null || keyEvent.Action != KeyEventActions.Down)
			{
				return;
			}

			var audioService = ServiceLocator.Default.Resolve<IAudioService> ();
			if (audioService == null)
			{
				return;
			}

			switch (keyEvent.KeyCode)
			{
				case Keycode.MediaPlay:
					audioService.Play ();
					break;
				case Keycode.MediaPause:
					audioService.Pause ();
					break;
				case Keycode.Headsethook:
				case Keycode.MediaPlayPause:
					audioService.PlayOrPause ();
					break;
				case Keycode.MediaNext:
					audioService.Next ();
					break;
				case Keycode.MediaPrevious:
					audioService.Previous ();
					break;
				case Keycode.MediaStop:
					audioService.Stop ();
					break;
			}
		}
	}
}
