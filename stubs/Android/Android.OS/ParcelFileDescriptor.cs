// Stand-in for Mono.Android's Android.OS.ParcelFileDescriptor (minimal, for the PDF stand-in; the owner's file
// replaces it): an open file of this machine.
using System.IO;

namespace Android.OS
{
	public partial class ParcelFileDescriptor : Java.Lang.Object
	{
		/// <summary>The open file, for the stand-ins that read it.</summary>
		internal FileStream Stream { get; }
	}
}
