namespace A
{
	/// <summary>
	/// RUI's members under the names that the copies calling it give them.
	/// </summary>
	internal static partial class RUI
	{
		/// <summary>SetProperty (ApplicationItemExtensions.AddProperty) under the copies' name: I(item, key, value), chained (twin of
		/// GooglePlusListController: Widgets/GooglePlus/GooglePlusListController). Q is not written: it is GetArgument, SetArgument
		/// and SetDefaultProperty by use.</summary>
		internal static Pelvedor.ApplicationItem I(Pelvedor.ApplicationItem dPI, string key, object value)
		{
			return SetProperty(dPI, key, value);
		}

		/// <summary>Q(item, key, value, overrideWhenEmpty) is SetDefaultProperty; Q&lt;T&gt;(item, key, default) is GetArgument (NIK).</summary>
		internal static Pelvedor.ApplicationItem Q(Pelvedor.ApplicationItem dPI, string key, object value, bool overrideWhenEmpty) => SetDefaultProperty(dPI, key, value, overrideWhenEmpty);

		internal static T Q<T>(Pelvedor.ApplicationItem dPI, string key, T defaultValue) => GetArgument(dPI, key, defaultValue);
	}
}
