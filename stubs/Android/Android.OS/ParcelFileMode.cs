// Stand-in for Mono.Android's Android.OS.ParcelFileMode: how ParcelFileDescriptor.Open opens a file.
namespace Android.OS
{
	public enum ParcelFileMode
	{
		ReadOnly = 0x10000000,
	}
}
