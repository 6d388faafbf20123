// Stand-in for Mono.Android's Java.Lang.Throwable (minimal, for the view stand-in; the owner's file replaces it).
namespace Java.Lang
{
	public partial class Throwable : System.Exception
	{
		public Throwable()
		{
		}

		public Throwable(string message) : base(message)
		{
		}

		public Throwable(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
