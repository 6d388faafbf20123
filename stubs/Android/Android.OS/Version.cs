// Stand-in for Android.OS.Version as the project names it: in a using alias only.
namespace Android.OS
{
	public static partial class Version
	{
	}
}
