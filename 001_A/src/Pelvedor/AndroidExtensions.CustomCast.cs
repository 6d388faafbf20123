using System;

namespace Pelvedor
{
	internal static partial class AndroidExtensions
	{
		/// <summary>
		/// The value as T, as a Java API takes it: text becomes a Java string where T takes one
		/// (section titles handed to an indexer); anything else must already be a T. Null stays null.
		/// </summary>
		internal static T CustomCast<T>(this object value) where T : class
		{
			if (value == null)
				return null;
			var text = value as string;
			if (text != null && !(value is T) && typeof(T).IsAssignableFrom(typeof(Java.Lang.String)))
				return (T)(object)new Java.Lang.String(text);
			return (T)value;
		}
	}
}
