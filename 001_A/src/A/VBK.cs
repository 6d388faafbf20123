namespace A {
	using System;
	internal sealed class VBK : EventArgs {
		private DPI oldApplicationItem;
		private DPI newApplicationItem;
		private KGI arguments;
		public VBK(DPI oldApplicationItem, DPI newApplicationItem) {
			OldApplicationItem = oldApplicationItem;
			NewApplicationItem = newApplicationItem;
			Arguments = new KGI();
		}
		internal DPI OldApplicationItem {
			get {
				return this.oldApplicationItem;
			}
			private set {
				this.oldApplicationItem = value;
			}
		}
		internal DPI NewApplicationItem {
			get {
				return this.newApplicationItem;
			}
			private set {
				this.newApplicationItem = value;
			}
		}
		internal KGI Arguments {
			get {
				return this.arguments;
			}
			private set {
				this.arguments = value;
			}
		}
		internal VBK O(string key, object value) {
			BHI.I(MBZ.I(50360), key);
			Arguments.Add(key, value);
			return this;
		}
	}
}
