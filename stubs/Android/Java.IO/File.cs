// Stand-in for Mono.Android's Java.IO.File: a path on this machine, over System.IO.
using System;
using System.IO;
using System.Linq;

namespace Java.IO
{
	public partial class File : Java.Lang.Object
	{
		public File(string pathname)
		{
			Path = pathname ?? throw new Java.Lang.NullPointerException();
		}

		public File(File parent, string child) : this(parent == null ? child : System.IO.Path.Combine(parent.Path, child))
		{
		}

		public File(string parent, string child) : this(parent == null ? child : System.IO.Path.Combine(parent, child))
		{
		}

		public string Path { get; }

		public string AbsolutePath
		{
			get { return System.IO.Path.GetFullPath(Path); }
		}

		public string Name
		{
			get { return System.IO.Path.GetFileName(Path.TrimEnd('/')); }
		}

		public string Parent
		{
			get
			{
				var parent = System.IO.Path.GetDirectoryName(Path.TrimEnd('/'));
				return string.IsNullOrEmpty(parent) ? null : parent;
			}
		}

		public bool IsDirectory
		{
			get { return Directory.Exists(Path); }
		}

		public bool IsFile
		{
			get { return System.IO.File.Exists(Path); }
		}

		public bool Exists()
		{
			return IsFile || IsDirectory;
		}

		public long Length()
		{
			return IsFile ? new FileInfo(Path).Length : 0;
		}

		public long LastModified()
		{
			return Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Path)).ToUnixTimeMilliseconds() : 0;
		}

		public bool CanWrite()
		{
			if (IsDirectory)
				return true;
			return IsFile && !new FileInfo(Path).IsReadOnly;
		}

		/// <summary>Sets or clears the read permission; ownerOnly limits it to the owner.</summary>
		public bool SetReadable(bool readable, bool ownerOnly)
		{
			if (!Exists() || OperatingSystem.IsWindows())
				return Exists();
			var mode = System.IO.File.GetUnixFileMode(Path);
			var read = ownerOnly ? UnixFileMode.UserRead : UnixFileMode.UserRead | UnixFileMode.GroupRead | UnixFileMode.OtherRead;
			System.IO.File.SetUnixFileMode(Path, readable ? mode | read : mode & ~read);
			return true;
		}

		public bool SetReadable(bool readable)
		{
			return SetReadable(readable, true);
		}

		public bool Delete()
		{
			try
			{
				if (IsFile)
					System.IO.File.Delete(Path);
				else if (IsDirectory && !Directory.EnumerateFileSystemEntries(Path).Any())
					Directory.Delete(Path);
				else
					return false;
				return true;
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}

		public bool Mkdir()
		{
			if (Exists() || Parent == null || !Directory.Exists(Parent))
				return false;
			Directory.CreateDirectory(Path);
			return true;
		}

		public bool Mkdirs()
		{
			if (Exists())
				return false;
			Directory.CreateDirectory(Path);
			return true;
		}

		public bool CreateNewFile()
		{
			if (Exists())
				return false;
			using (new FileStream(Path, FileMode.CreateNew))
			{
			}
			return true;
		}

		public string[] List()
		{
			return IsDirectory ? Directory.EnumerateFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null;
		}

		public override string ToString()
		{
			return Path;
		}

		public override bool Equals(object obj)
		{
			return obj is File f && f.Path == Path;
		}

		public override int GetHashCode()
		{
			return Path.GetHashCode();
		}
	}
}
