/*
 * Resolves the layout and alignment values of an element's attached label. JRI reads raw values
 * through the abstract VU and writes them through EU. DU returns the value as stored or, for
 * values with a given prefix, evaluates it first. GU turns those values into the two alignments N
 * and U. MRI binds these lookups to an ARI element and parses a position from it. It then takes
 * one side of the element's padding in AdjustPadding and hands it back as margin in GetLayout.
 */
using System;
using System.Linq;
using System.Drawing;
using Newtonsoft.Json.Linq;
using System.Resources;

namespace A
{
	internal abstract class JRI
	{
		private ORI _settings;
		public Pelvedor.DWAlignment N;
		public Pelvedor.DWAlignment U;

		/// <summary>
		/// Subclasses supply the raw lookup; null means the key is absent, which DU turns into an
		/// empty string and the multi-key indexer skips.
		/// </summary>
		protected abstract string VU(string key);

		#region Init

		public JRI(ORI settings)
		{
			Settings = settings;
		}

		public ORI Settings {
			get { return _settings; }
			private set { _settings = value; }
		}

		#endregion

		#region Values handling

		/// <summary>
		/// Writes are dropped by default; both the indexer setter and GU's aspect-fill step go
		/// through here, and MRI does not override it.
		/// </summary>
		public virtual void EU(string key, string value) { }

		/// <summary>
		/// Returns raw values or try to find definition for local attributes
		/// </summary>
		public string DU(string key)
		{
			var raw = this.VU(key);
			if (raw == null)
				return string.Empty;

			// Prefixed values are parsed by SAI.J against ARI.DU, and the VU(null) result of that
			// is converted by ZRI.amv; any other value is returned unchanged.
			if (raw.StartsWith(WEB.U(246023))) {
				var finded = SAI.J(raw, ARI.DU, null).VU(null);
				return ZRI.amv(finded);
			}

			return raw;
		}

		public string this[string key] {
			get { return VU(key); }
			set { EU(key, value); }
		}

		/// <summary>
		/// Tries the keys in order and returns the first non-null value, so an empty string still
		/// beats later keys; null when nothing matches or no keys are given.
		/// </summary>
		public string this[params string[] key] {
			get {
				foreach (var k in key) {
					var res = this[k];
					if (res != null)
						return res;
				}
				return null;
			}
		}
		#endregion

		#region Gravity & ContentAlignment 

		protected virtual void GU()
		{
			String s;

			// For version 1 or lower, a combined value sets both axes: the second key overrides
			// the first, an aspect fill or fit from the first key is also written back through EU,
			// and only a non-Default result sets N and U.
			if (Settings.Version <= 1) {
				var gravity = Pelvedor.DWAlignment.Default;

				s = VU(WEB.U(246030));
				if (!string.IsNullOrEmpty(s)) {
					gravity = SSI.N(s);
					if (gravity == Pelvedor.DWAlignment.ScaleAspectFill
								|| gravity == Pelvedor.DWAlignment.ScaleAspectFit)
						EU(WEB.U(246063), gravity.ToString());
				}

				s = VU(WEB.U(246082));
				if (!string.IsNullOrEmpty(s))
					gravity = SSI.N(s);

				if (gravity != Pelvedor.DWAlignment.Default) {
					this.N = SSI.N(gravity);
					U = SSI.U(gravity);
				}

			}

			// The per-axis keys apply for every version and override whatever the combined value
			// set.
			s = VU(WEB.U(246109));
			if (!string.IsNullOrEmpty(s))
				this.N = SSI.N(s);

			s = VU(WEB.U(246122));
			if (!string.IsNullOrEmpty(s))
				U = SSI.N(s);
		}
		#endregion
	}

	internal sealed class MRI : JRI
	{
		private ARI element;

		public MRI(string value, ARI elem)
			: base(elem.Settings)
		{
			// The element must be stored before VU and GU run, since VU reads through it; the base
			// constructor only stores the settings.
			element = elem;
			ValueExpression = SAI.J(value, ARI.DU, null);

			FRI p;
			// Case-insensitive parse; when it fails, Position keeps its default FRI.N.
			if (Enum.TryParse(VU(WEB.U(114525)), true, out p))
				Position = p;

			GU();
		}

		public enum FRI
		{
			N,
			U,
			I,
			R,
		}

		private FRI _position;
		public FRI Position {
			get { return _position; }
			private set { _position = value; }
		}

		private IEI _valueExpression;
		public IEI ValueExpression {
			get { return _valueExpression; }
			private set { _valueExpression = value; }
		}

		public bool IsVertical {
			get {
				return Position == FRI.N || Position == FRI.R;
			}
		}

		protected override string VU(string key)
		{
			// Every label key is looked up on the element under a name built with a fixed format
			// pattern.
			return element[string.Format(WEB.U(246135), key)];
		}

		private Pelvedor.DWPadding _padding; // To return as extra padding
		/// <summary>
		/// Works only once: a later call just logs through ZWI.UU. Otherwise one side of the given
		/// padding moves into _padding and is zeroed in the given one. For U with Right 2 and Left
		/// 8, _padding keeps Right raised to 5 and Left 8, and the given Left becomes 0.
		/// </summary>
		public void AdjustPadding(Pelvedor.DWPadding padding)
		{
			if (_padding != null) {
				ZWI.UU(WEB.U(246154), new object[0]);
				return;
			}

			switch (Position) {
				case FRI.N:
					_padding = new Pelvedor.DWPadding(padding.Top, padding.Right, 0, padding.Left);
					padding.Top = 0;
					break;
				case FRI.R:
					_padding = new Pelvedor.DWPadding(0, 0, padding.Bottom, 0);
					padding.Bottom = 0;
					break;
				case FRI.U:
					_padding = new Pelvedor.DWPadding(0, Math.Max(padding.Right, 5), 0, padding.Left);
					padding.Left = 0;
					break;
				case FRI.I:
					_padding = new Pelvedor.DWPadding(0, padding.Right, 0, 0);
					padding.Right = 0;
					break;

			}
		}

		/// <summary>
		/// Centered, borderless layout at the given scale, whose zero margin is increased by the
		/// padding taken in AdjustPadding.
		/// </summary>
		public TRI GetLayout(float scale = 1)
		{
			var layout = new TRI {
				Margin = new Pelvedor.DWPadding(0),
				Gravity = Pelvedor.DWAlignment.Center,
				Scale = scale,
				Border = 0,
			};
			layout.Margin.Add(_padding);
			return layout;
		}
	}
}
