// Stand-in for Mono.Android's Java.IO.FileOutputStream: a file of this machine opened for writing (emptied).
namespace Java.IO
{
	public partial class FileOutputStream : Java.Lang.Object
	{
		readonly System.IO.FileStream stream;

		public FileOutputStream(File file)
		{
			stream = new System.IO.FileStream(file.Path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		}

		public Java.Nio.Channels.FileChannel Channel
		{
			get { return new Java.Nio.Channels.FileChannel(stream); }
		}
	}
}
