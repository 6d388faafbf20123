// Stand-in for Mono.Android's Android.Media.AudioFocusRequestClass: a request for audio focus (API 26).
namespace Android.Media
{
	public sealed partial class AudioFocusRequestClass : Java.Lang.Object
	{
		AudioFocusRequestClass(AudioFocus focusGain, AudioAttributes attributes, AudioManager.IOnAudioFocusChangeListener listener)
		{
			FocusGain = focusGain;
			Attributes = attributes;
			Listener = listener;
		}

		internal AudioFocus FocusGain { get; }

		internal AudioAttributes Attributes { get; }

		internal AudioManager.IOnAudioFocusChangeListener Listener { get; }

		public partial class Builder : Java.Lang.Object
		{
			readonly AudioFocus focusGain;
			AudioAttributes attributes;
			AudioManager.IOnAudioFocusChangeListener listener;

			public Builder(AudioFocus focusGain)
			{
				this.focusGain = focusGain;
			}

			public Builder SetAudioAttributes(AudioAttributes attributes)
			{
				this.attributes = attributes;
				return this;
			}

			public Builder SetOnAudioFocusChangeListener(AudioManager.IOnAudioFocusChangeListener listener)
			{
				this.listener = listener;
				return this;
			}

			public AudioFocusRequestClass Build()
			{
				return new AudioFocusRequestClass(focusGain, attributes, listener);
			}
		}
	}
}
