/*
 * Describes a node's label. It reads its own settings through the owner node, takes its placement
 * from a case-insensitive setting, and keeps Top when that setting fails to parse. MHB's node
 * constructor passes the node's margin to TakeMargin, and the label keeps one side of that margin
 * for its own layout.
 */
using System;

namespace A
{
	internal sealed class EHB : GHB
	{
		public enum LabelPosition
		{
			Top = 0,
			Left = 1,
			Right = 2,
			Bottom = 3
		}

		private NHB node;

		private Pelvedor.DWPadding labelMargin;

		private LabelPosition position;

		private AMB valueExpression;

		public LabelPosition Position
		{
			get
			{
				return position;
			}
			private set
			{
				position = value;
			}
		}

		public AMB ValueExpression
		{
			get
			{
				return valueExpression;
			}
			private set
			{
				valueExpression = value;
			}
		}

		/// <summary>
		/// True for Top and Bottom, where label and content stack; Left and Right give false.
		/// </summary>
		public bool IsVertical
		{
			get
			{
				if (Position != LabelPosition.Top)
				{
					return Position == LabelPosition.Bottom;
				}
				return true;
			}
		}

		public EHB(string expression, NHB owner)
			: base(owner.Settings)
		{
			node = owner;
			ValueExpression = KVB.V(expression, NHB.DC);
			if (Enum.TryParse<LabelPosition>(MC(KOZ.Z(114525)), true, out var result))
			{
				Position = result;
			}
			GC();
		}

		/// <summary>
		/// Each label setting is read from the owner node under a key built by inserting C into a
		/// format string.
		/// </summary>
		protected override string MC(string C)
		{
			return node[string.Format(KOZ.Z(245761), C)];
		}

		/// <summary>
		/// Copies one side of the given margin into the label and zeroes that side on the passed
		/// object, which the caller keeps using. A second call only builds a warning and returns.
		/// For Left, Math.Max turns a right margin of 2 into 5 in the label.
		/// </summary>
		public void TakeMargin(Pelvedor.DWPadding margin)
		{
			if (labelMargin != null)
			{
				PJB warning = PJB.CC(KOZ.Z(245780));
				return;
			}
			switch (Position)
			{
			case LabelPosition.Top:
				labelMargin = new Pelvedor.DWPadding(margin.Top, margin.Right, 0, margin.Left);
				margin.Top = 0;
				break;
			case LabelPosition.Bottom:
				labelMargin = new Pelvedor.DWPadding(0, 0, margin.Bottom, 0);
				margin.Bottom = 0;
				break;
			case LabelPosition.Left:
				labelMargin = new Pelvedor.DWPadding(0, Math.Max(margin.Right, 5), 0, margin.Left);
				margin.Left = 0;
				break;
			case LabelPosition.Right:
				labelMargin = new Pelvedor.DWPadding(0, margin.Right, 0, 0);
				margin.Right = 0;
				break;
			}
		}

		/// <summary>
		/// Starts from a zero margin and adds whatever TakeMargin stored.
		/// </summary>
		public MHB CreateLayout(float weight = 1f)
		{
			MHB layout = new MHB
			{
				Margin = new Pelvedor.DWPadding(0),
				Gravity = Pelvedor.DWAlignment.Center,
				Weight = weight,
				Border = 0f
			};
			Pelvedor.DWPadding combined = layout.Margin.Add(labelMargin);
			layout.Margin = combined;
			return layout;
		}
	}
}
