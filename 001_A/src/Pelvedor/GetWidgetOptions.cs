namespace Pelvedor
{
	/// <summary>
	/// How ApplicationInfo.TryGetWidget looks an item up; None: by its variable name (RootScope).
	/// </summary>
	internal enum GetWidgetOptions
	{
		None,
	}
}
