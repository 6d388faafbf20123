/*
 * Event data for a switch between two application items. Each instance starts with its own empty
 * ArgumentStore, which callers fill through O.
 */
namespace A {
	using System;
	internal sealed class VBK : EventArgs {
		private Pelvedor.ApplicationItem oldApplicationItem;
		private Pelvedor.ApplicationItem newApplicationItem;
		private Pelvedor.ArgumentStore arguments;
		public VBK(Pelvedor.ApplicationItem oldApplicationItem, Pelvedor.ApplicationItem newApplicationItem) {
			OldApplicationItem = oldApplicationItem;
			NewApplicationItem = newApplicationItem;
			Arguments = new Pelvedor.ArgumentStore();
		}
		internal Pelvedor.ApplicationItem OldApplicationItem {
			get {
				return this.oldApplicationItem;
			}
			private set {
				this.oldApplicationItem = value;
			}
		}
		internal Pelvedor.ApplicationItem NewApplicationItem {
			get {
				return this.newApplicationItem;
			}
			private set {
				this.newApplicationItem = value;
			}
		}
		internal Pelvedor.ArgumentStore Arguments {
			get {
				return this.arguments;
			}
			private set {
				this.arguments = value;
			}
		}
		/// <summary>
		/// Validates the key with Guard, adds the pair and returns this same instance, so calls
		/// chain, e.g. args.O("a", 1).O("b", 2).
		/// </summary>
		internal VBK O(string key, object value) {
			Pelvedor.Guard.NotNullOrEmpty(MBZ.I(50360), key);
			Arguments.Add(key, value);
			return this;
		}
	}
}
