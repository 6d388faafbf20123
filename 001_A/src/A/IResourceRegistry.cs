namespace A {
	/// <summary>
	/// IsRegistered has overloads for RLY and for object.
	/// </summary>
	internal interface IResourceRegistry {

		void Register(RLY resource);
		void Unregister(RLY resource);
		bool IsRegistered(RLY resource);
		bool IsRegistered(object resource);
		void Clear();
		void Flush();
	}
}
