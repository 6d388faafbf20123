using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// Event arguments for related to application item change.
	/// </summary>
	internal class ApplicationItemChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the old application item.
		/// </summary>
		/// <value>The old application item.</value>
		internal ApplicationItem OldApplicationItem { get; private set; }
		/// <summary>
		/// Gets the new application item.
		/// </summary>
		/// <value>The new application item.</value>
		internal ApplicationItem NewApplicationItem { get; private set; }
		/// <summary>
		/// Gets the arguments that are related to this event.
		/// </summary>
		/// <value>The process arguments.</value>
		internal ArgumentStore Arguments { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Pelvedor.Services.ApplicationItemChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldApplicationItem">The old application item.</param>
		/// <param name="newApplicationItem">The new application item.</param>
		public ApplicationItemChangedEventArgs(ApplicationItem oldApplicationItem, ApplicationItem newApplicationItem)
		{
			OldApplicationItem = oldApplicationItem;
			NewApplicationItem = newApplicationItem;

			// Every instance starts with its own empty store, so arguments added by one event
			// never leak into another.
			Arguments = new ArgumentStore();
		}

		/// <summary>
		/// Adds to the argument set.
		/// </summary>
		/// <returns>The argument.</returns>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		internal ApplicationItemChangedEventArgs AddArgument(string key, object value)
		{
			// Only the key is checked; a null value is accepted and stored as given.
			Arg.NotNullOrWhiteSpace("key", key);

			// Adding a key that is already present follows the ArgumentStore rules for duplicates,
			// which this class does not override.
			Arguments.Add(key, value);

			// Returning this lets callers chain several AddArgument calls onto the constructor
			// expression.
			return this;
		}
	}
}
