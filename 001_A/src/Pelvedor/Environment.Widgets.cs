namespace Pelvedor
{
	using System;

	internal static partial class Environment
	{
		/// <summary>
		/// Ids of widgets (an item's WidgetId) that the runtime treats by id: the Application item that holds
		/// the app's settings, and the Entity item.
		/// </summary>
		internal static class Widgets
		{
			public static readonly Guid Application = GUID("6C2C102E-FBD6-E111-BE16-00155D130A1E");
			public static readonly Guid Entity = GUID("158C8518-69B3-4FAC-9BE2-941CF4D1C60C");
		}
	}
}
