/*
 * Builds a label for a BJX element. It reads its settings from the owner under keys ending in a
 * dash, takes part of the element's margin once through JX(margin), and later returns an HRX that
 * carries the margin it took.
 */
using System;

namespace A
{
	internal sealed class DJX : FJX
	{
		internal enum XJX
		{
			X,
			D,
			C,
			I
		}

		private BJX owner;

		private Pelvedor.DWPadding labelMargin;

		private XJX position;

		private ADD valueExpression;

		public XJX Position {
			get {
				return position;
			}
			private set {
				position = value;
			}
		}

		public ADD ValueExpression {
			get {
				return valueExpression;
			}
			private set {
				valueExpression = value;
			}
		}

		public bool IsVertical {
			get {
				if (Position != XJX.X) {
					return Position == XJX.I;
				}
				return true;
			}
		}

		/// <summary>
		/// The order matters here: owner must be stored before any VX call, because VX reads
		/// through it, and RX also calls VX. If the position text does not parse, Position keeps
		/// the enum default XJX.X.
		/// </summary>
		public DJX(string expression, BJX owner)
			: base(owner.Settings)
		{
			this.owner = owner;
			ValueExpression = UDD.G(expression, BJX.JX, (UDD.TDD)null);
			if (Enum.TryParse<XJX>(this.VX(HNB.D(28617)), ignoreCase: true, out var result)) {
				Position = result;
			}
			RX();
		}

		protected override string VX(string key)
		{
			// A key k is looked up on the owner as "k-".
			return owner[string.Format("{0}-", key)];
		}

		/// <summary>
		/// This works only once: a second call goes to ZB.H and changes neither margin. The
		/// element's margin object is changed in place. For D with right 3 and left 8, the label
		/// gets right 5 (never under 5) and left 8, and the element's left becomes 0.
		/// </summary>
		public void JX(Pelvedor.DWPadding margin)
		{
			if (labelMargin != null) {
				ZB.H(HNB.D(98090), Array.Empty<object>());
				return;
			}
			switch (Position) {
			case XJX.X:
				labelMargin = new Pelvedor.DWPadding(margin.Top, margin.Right, 0, margin.Left);
				margin.Top = 0;
				break;
			case XJX.I:
				labelMargin = new Pelvedor.DWPadding(0, 0, margin.Bottom, 0);
				margin.Bottom = 0;
				break;
			case XJX.D:
				labelMargin = new Pelvedor.DWPadding(0, Math.Max(margin.Right, 5), 0, margin.Left);
				margin.Left = 0;
				break;
			case XJX.C:
				labelMargin = new Pelvedor.DWPadding(0, margin.Right, 0, 0);
				margin.Right = 0;
				break;
			}
		}

		/// <summary>
		/// Expects JX(margin) to have run already, so that labelMargin holds the sides it took.
		/// </summary>
		public HRX JX(float weight = 1f)
		{
			HRX hRX = new HRX {
				Margin = new Pelvedor.DWPadding(0),
				Gravity = Pelvedor.DWAlignment.Center,
				J = weight,
				Border = 0f
			};
			hRX.Margin.Add(labelMargin);
			return hRX;
		}
	}
}
