// Stand-in for Mono.Android's Java.Lang.Error: a serious problem an app should not catch.
namespace Java.Lang
{
	public partial class Error : Throwable
	{
		public Error(string message) : base(message)
		{
		}
	}
}
