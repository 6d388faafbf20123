// Stand-in for Mono.Android's Android.OS.ParcelableWriteFlags (minimal, for the view stand-in; the owner's file replaces it).
namespace Android.OS
{
	public enum ParcelableWriteFlags
	{
		None = 0,
		ReturnValue = 1,
	}
}
