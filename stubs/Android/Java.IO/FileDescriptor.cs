// Stand-in for Mono.Android's Java.IO.FileDescriptor: an open file of this machine.
namespace Java.IO
{
	public sealed partial class FileDescriptor : Java.Lang.Object
	{
		readonly System.IO.FileStream stream;

		internal FileDescriptor(System.IO.FileStream stream)
		{
			this.stream = stream;
		}

		/// <summary>Whether the file is still open.</summary>
		public bool Valid()
		{
			return stream.SafeFileHandle != null && !stream.SafeFileHandle.IsClosed;
		}
	}
}
