using System;
using Android.Content;

namespace Pelvedor
{
	/// <summary>
	/// Intent extensions.
	/// </summary>
	internal static class IntentExtensions
	{
		/// <param name="intent">An Intent containing an Extra with key matching key.</param>
		/// <param name="name">The name of the desired item.</param>
		/// <param name="defaultValue">The default value to return in case no item matches key.</param>
		internal static Guid GetGuidExtra(this Intent intent, string name, Guid defaultValue)
		{
			// Guids travel as strings, matching what PutExtra stores.
			var guidString = intent.GetStringExtra(name);
			if (string.IsNullOrEmpty(guidString))
				return defaultValue;

			Guid guid;
			// A malformed string yields the default instead of throwing.
			if (!Guid.TryParse(guidString, out guid))
				return defaultValue;

			return guid;
		}

		/// <param name="intent">The Intent to add the Extra to.</param>
		/// <param name="name">The name of the item.</param>
		/// <param name="value">The value to store.</param>
		internal static Intent PutExtra(this Intent intent, string name, Guid value)
		{
			// Stored in the default "D" format, which GetGuidExtra parses back.
			return intent.PutExtra(name, value.ToString());
		}
	}
}
