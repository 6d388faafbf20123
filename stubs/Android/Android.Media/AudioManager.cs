// Stand-in for Mono.Android's Android.Media.AudioManager: audio focus and media buttons. The app is the only one
// playing here, so focus is always granted; the registered media button receiver and remote control client are
// kept for what reads them back.
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
	public partial class AudioManager : Java.Lang.Object
	{
		public const string ActionAudioBecomingNoisy = "android.media.AUDIO_BECOMING_NOISY";

		internal AudioManager()
		{
		}

		internal IOnAudioFocusChangeListener FocusOwner { get; private set; }

		internal ComponentName MediaButtonReceiver { get; private set; }

		internal RemoteControlClient RemoteControlClient { get; private set; }

		public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint)
		{
			FocusOwner = l;
			return AudioFocusRequest.Granted;
		}

		public AudioFocusRequest RequestAudioFocus(AudioFocusRequestClass focusRequest)
		{
			FocusOwner = focusRequest.Listener;
			return AudioFocusRequest.Granted;
		}

		public AudioFocusRequest AbandonAudioFocus(IOnAudioFocusChangeListener l)
		{
			if (FocusOwner == l)
				FocusOwner = null;
			return AudioFocusRequest.Granted;
		}

		public AudioFocusRequest AbandonAudioFocusRequest(AudioFocusRequestClass focusRequest)
		{
			return AbandonAudioFocus(focusRequest.Listener);
		}

		public void RegisterMediaButtonEventReceiver(ComponentName eventReceiver)
		{
			MediaButtonReceiver = eventReceiver;
		}

		public void UnregisterMediaButtonEventReceiver(ComponentName eventReceiver)
		{
			if (Equals(MediaButtonReceiver, eventReceiver))
				MediaButtonReceiver = null;
		}

		public void RegisterRemoteControlClient(RemoteControlClient rcClient)
		{
			RemoteControlClient = rcClient;
		}

		public void UnregisterRemoteControlClient(RemoteControlClient rcClient)
		{
			if (RemoteControlClient == rcClient)
				RemoteControlClient = null;
		}

		public partial interface IOnAudioFocusChangeListener : IJavaObject
		{
			void OnAudioFocusChange(AudioFocus focusChange);
		}
	}
}
