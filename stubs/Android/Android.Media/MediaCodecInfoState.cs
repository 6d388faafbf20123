// Stand-in for Mono.Android's Android.Media.MediaCodecInfoState: what MediaCodec.DequeueOutputBuffer answers
// instead of a buffer index (MediaCodec.INFO_OUTPUT_BUFFERS_CHANGED, INFO_OUTPUT_FORMAT_CHANGED).
namespace Android.Media
{
	public enum MediaCodecInfoState
	{
		OutputBuffersChanged = -3,
		OutputFormatChanged = -2,
	}
}
