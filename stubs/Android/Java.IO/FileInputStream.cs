// Stand-in for Mono.Android's Java.IO.FileInputStream: a file of this machine opened for reading.
namespace Java.IO
{
	public partial class FileInputStream : Java.Lang.Object
	{
		readonly System.IO.FileStream stream;

		public FileInputStream(File file)
		{
			try
			{
				stream = new System.IO.FileStream(file.Path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			}
			catch (System.IO.IOException e)
			{
				throw new FileNotFoundException(file.Path + ": " + e.Message);
			}
		}

		public Java.Nio.Channels.FileChannel Channel
		{
			get { return new Java.Nio.Channels.FileChannel(stream); }
		}
	}
}
