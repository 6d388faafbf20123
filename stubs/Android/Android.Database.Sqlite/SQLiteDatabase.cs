// Stand-in for Mono.Android's Android.Database.Sqlite.SQLiteDatabase: the app names this namespace in a using
// directive and uses none of its types; this internal class only makes the namespace exist.
namespace Android.Database.Sqlite
{
	internal static partial class SQLiteDatabase
	{
	}
}
