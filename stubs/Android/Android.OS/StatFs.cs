// Stand-in for Mono.Android's Android.OS.StatFs: the space of the drive that holds a path of this machine.
using System.IO;

namespace Android.OS
{
	public sealed partial class StatFs : Java.Lang.Object
	{
		readonly DriveInfo drive;

		public StatFs(string path)
		{
			drive = new DriveInfo(Path.GetFullPath(path));
		}

		public int BlockSize
		{
			get { return 4096; }
		}

		public int AvailableBlocks
		{
			get { return (int)System.Math.Min(int.MaxValue, drive.AvailableFreeSpace / BlockSize); }
		}
	}
}
