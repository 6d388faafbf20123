// Stand-in for Mono.Android's Android.OS.ParcelFileDescriptor: a file of this machine, open for reading.
using System.IO;

namespace Android.OS
{
	public partial class ParcelFileDescriptor : Java.Lang.Object
	{
		ParcelFileDescriptor(FileStream stream)
		{
			Stream = stream;
		}

		/// <summary>The open file, for the stand-ins that read it.</summary>
		internal FileStream Stream { get; }

		public Java.IO.FileDescriptor FileDescriptor
		{
			get { return new Java.IO.FileDescriptor(Stream); }
		}

		public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
		{
			return new ParcelFileDescriptor(new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
		}

		public void Close()
		{
			Stream.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Stream.Dispose();
			base.Dispose(disposing);
		}
	}
}
