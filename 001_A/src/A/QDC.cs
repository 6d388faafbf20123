using System.Collections.Generic;

namespace A {
	/// <summary>
	/// Load accepts a single item or a list of items, but Unload only takes a key.
	/// </summary>
	internal interface IContentLoader {
		void Load(Pelvedor.CMSListContent content);
		void Load(string key);
		void Load(SCY selection);
		void Load(OOY list);
		void Load(List<string> keys);
		void Load(List<SCY> selections);
		void Unload(string key);
	}

	internal interface IContentReceiver {
		void Receive(Pelvedor.CMSListContent content);
	}
}
