// Stand-in for Mono.Android's Java.IO.FileNotFoundException: a file that cannot be opened.
namespace Java.IO
{
	public partial class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message)
		{
		}
	}
}
