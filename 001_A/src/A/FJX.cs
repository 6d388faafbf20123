/*
 * Base for items backed by key/value settings. Subclasses supply lookup through VX and may accept
 * writes through NX, which does nothing here. RX fills the X and D alignments from the stored
 * keys.
 */
namespace A
{
	internal abstract class FJX
	{
		public Pelvedor.DWAlignment X;

		public Pelvedor.DWAlignment D;

		private SRX settings;

		public FJX(SRX settings)
		{
			Settings = settings;
		}

		public SRX Settings {
			get {
				return settings;
			}
			private set {
				settings = value;
			}
		}

		/// <summary>
		/// A missing key gives an empty string. A value starting with "[" is parsed as an
		/// expression and evaluated rather than returned as written.
		/// </summary>
		public string JX(string key)
		{
			string text = this.VX(key);
			if (text == null) {
				return string.Empty;
			}
			if (text.StartsWith("[")) {
				return ED.aen(UDD.G(text, BJX.JX, (UDD.TDD)null).GX(null));
			}
			return text;
		}

		public string this[string key] {
			get {
				return this.VX(key);
			}
			set {
				this.NX(key, value);
			}
		}

		/// <summary>
		/// Returns the value of the first key that is not null; an empty string counts as found.
		/// </summary>
		public string this[params string[] keys] {
			get {
				foreach (string text in keys) {
					string text2 = this[text];
					if (text2 != null) {
						return text2;
					}
				}
				return null;
			}
		}

		protected abstract string VX(string key);

		public virtual void NX(string key, string value)
		{
		}

		/// <summary>
		/// At Version 1 or lower, a combined alignment comes from two keys, the second winning, and
		/// is split into X and D. The dedicated X and D keys read afterwards override it in every
		/// version. ScaleAspectFill or ScaleAspectFit from the first key is also written back
		/// through NX.
		/// </summary>
		protected virtual void RX()
		{
			if (Settings.Version <= 1) {
				Pelvedor.DWAlignment dWAlignment = Pelvedor.DWAlignment.Default;
				string text = this.VX(HNB.D(97966));
				if (!string.IsNullOrEmpty(text)) {
					dWAlignment = GWX.X(text);
					if (dWAlignment == Pelvedor.DWAlignment.ScaleAspectFill || dWAlignment == Pelvedor.DWAlignment.ScaleAspectFit) {
						NX(HNB.D(97999), dWAlignment.ToString());
					}
				}
				text = this.VX(HNB.D(98018));
				if (!string.IsNullOrEmpty(text)) {
					dWAlignment = GWX.X(text);
				}
				if (dWAlignment != Pelvedor.DWAlignment.Default) {
					X = GWX.X(dWAlignment);
					D = GWX.D(dWAlignment);
				}
			}
			string text2 = this.VX(HNB.D(98045));
			if (!string.IsNullOrEmpty(text2)) {
				X = GWX.X(text2);
			}
			text2 = this.VX(HNB.D(98058));
			if (!string.IsNullOrEmpty(text2)) {
				D = GWX.X(text2);
			}
		}
	}
}
