/*
 * Declares a three-value load mode enum and a struct that pairs a name with a list of settings
 * rows; copying the struct copies the list reference.
 */
namespace A {
	internal enum LoadMode : int {
		Value0 = 0, Value1 = 1, Value2 = 2
	}

	internal struct ContentGroup {

		public string Name;
		public System.Collections.Generic.List<Pelvedor.SettingsRow> Items;
	}
}
