namespace A
{
	internal static partial class NDL
	{
		/// <summary>
		/// Unhooks the named event of the object (AndroidExtensions.UnwireEvents): SCL drops its old request so,
		/// as TFI does, before replacing it.
		/// </summary>
		internal static void J(object self, string eventName)
		{
			global::Pelvedor.AndroidExtensions.UnwireEvents(self, eventName);
		}
	}
}
