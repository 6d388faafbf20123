// Stand-in for Mono.Android's Android.Media.AudioAttributes: what a sound is for.
namespace Android.Media
{
	public sealed partial class AudioAttributes : Java.Lang.Object
	{
		AudioAttributes(Stream legacyStreamType)
		{
			LegacyStreamType = legacyStreamType;
		}

		internal Stream LegacyStreamType { get; }

		public partial class Builder : Java.Lang.Object
		{
			Stream streamType = Stream.Music;

			public Builder SetLegacyStreamType(Stream streamType)
			{
				this.streamType = streamType;
				return this;
			}

			public AudioAttributes Build()
			{
				return new AudioAttributes(streamType);
			}
		}
	}
}
