/*
 * Each new instance replaces the shared static Current and stores its base directory, so Current
 * always refers to the most recently constructed instance.
 */
namespace A
{
	internal sealed class AHI
	{
		private static AHI current;
		private string baseDir;
		
		public AHI(string baseDirectory)
		{
			Current = this;
			BaseDir = baseDirectory;
		}

		internal static AHI Current
		{
			get
			{
				return current;
			}
			private set
			{
				current = value;
			}
		}

		public string BaseDir
		{
			get
			{
				return baseDir;
			}
			private set
			{
				baseDir = value;
			}
		}
	}
}
