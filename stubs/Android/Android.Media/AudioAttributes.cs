// Stand-in for Mono.Android's Android.Media.AudioAttributes: what a sound is for.
namespace Android.Media
{
	public sealed partial class AudioAttributes : Java.Lang.Object
	{
		AudioAttributes(Stream legacyStreamType, AudioContentType contentType)
		{
			LegacyStreamType = legacyStreamType;
			ContentType = contentType;
		}

		internal Stream LegacyStreamType { get; }

		internal AudioContentType ContentType { get; }

		public partial class Builder : Java.Lang.Object
		{
			Stream streamType = Stream.Music;
			AudioContentType contentType = AudioContentType.Unknown;

			public Builder SetLegacyStreamType(Stream streamType)
			{
				this.streamType = streamType;
				return this;
			}

			public Builder SetContentType(AudioContentType contentType)
			{
				this.contentType = contentType;
				return this;
			}

			public AudioAttributes Build()
			{
				return new AudioAttributes(streamType, contentType);
			}
		}
	}
}
