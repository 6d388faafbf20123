namespace A
{
	#region interface
	/// <summary>
	/// Collects options and applies them together.
	/// </summary>
	internal interface IOptionRegistry
	{
		void Add(DMJ option);

		void Remove(DMJ option);

		bool Contains(DMJ option);

		bool Contains(object value);

		void Clear();

		/// <summary>
		/// Applies every registered option.
		/// </summary>
		void Apply();
	}
	#endregion
}
