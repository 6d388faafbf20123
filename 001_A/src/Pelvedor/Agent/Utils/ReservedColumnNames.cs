namespace Pelvedor.Agent.Utils
{
	/// <summary>
	/// Column names the merge of server tables treats as its own: the default key of a row, the item key, the
	/// device of a session and the flag that marks a row as deleted (as MitaDex's DBHelper.IsDeletedKey).
	/// </summary>
	internal static class ReservedColumnNames
	{
		internal const string ContentId	= "ContentId";
		internal const string ItemId	= "ItemId";
		internal const string Device	= "Device";
		internal const string Delete	= "IsDeleted";
	}
}
