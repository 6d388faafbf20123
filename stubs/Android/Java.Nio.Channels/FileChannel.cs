// Stand-in for Mono.Android's Java.Nio.Channels.FileChannel: the channel of an open file of this machine.
using System.IO;

namespace Java.Nio.Channels
{
	public partial class FileChannel : Java.Lang.Object
	{
		readonly FileStream stream;

		internal FileChannel(FileStream stream)
		{
			this.stream = stream;
		}

		public long Size()
		{
			return stream.Length;
		}

		/// <summary>Copies count bytes from position on to the target's position; returns how many.</summary>
		public long TransferTo(long position, long count, FileChannel target)
		{
			stream.Position = position;
			var buffer = new byte[81920];
			long done = 0;
			while (done < count)
			{
				int read = stream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, count - done));
				if (read <= 0)
					break;
				target.stream.Write(buffer, 0, read);
				done += read;
			}
			target.stream.Flush();
			return done;
		}

		public void Close()
		{
			stream.Dispose();
		}
	}
}
