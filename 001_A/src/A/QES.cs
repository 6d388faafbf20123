/*
 * Builds a label for a DES. Its fields are read from the owner under keys formed by a format
 * pattern, and its text is parsed as an expression. Position comes from one of these fields.
 * ApplyPadding moves one side of the element's padding into the label, and CreateLayout then uses
 * that padding as the margin.
 */
using System;
using Pelvedor;
using FuncC = A.FGL;
namespace A
{
	internal sealed class QES
		: VES
	{
		private DES owner;

		private Pelvedor.DWPadding padding;

		private QES.LabelPosition position;

		private MBS valueExpression;

		/// <summary>
		/// Owner is set first because BH, used to read the position, reads from it.
		/// </summary>
		public QES(string expression, DES owner)
			: base(owner.Settings)
		{
			this.owner = owner;
			this.ValueExpression = UJS.J(expression, DES.ExpressionContext, null);
			QES.LabelPosition parsedPosition;
			// Parsing ignores case; on failure Position keeps its default, Z.
			if (System.Enum.TryParse<QES.LabelPosition>(this.BH(FuncC.H(114621)), true, out parsedPosition))
			{
				this.Position = parsedPosition;
			}
			this.FH();
		}

		public QES.LabelPosition Position
		{
			get
			{
				return this.position;
			}
			private set
			{
				this.position = value;
			}
		}

		public MBS ValueExpression
		{
			get
			{
				return this.valueExpression;
			}
			private set
			{
				this.valueExpression = value;
			}
		}

		public bool IsVertical
		{
			get
			{
				return this.Position == QES.LabelPosition.Y || this.Position == QES.LabelPosition.Z;
			}
		}

		protected override string BH(string key)
		{
			return this.owner[string.Format(FuncC.H(245999), key)];
		}

		/// <summary>
		/// Changes the element padding in place. A second call is reported and leaves both
		/// unchanged.
		/// </summary>
		public void ApplyPadding(Pelvedor.DWPadding elementPadding)
		{
			if (this.padding != null)
			{
				HMS.HH(FuncC.H(246018), new object[0]);
				return;
			}
			switch (this.Position)
			{
			case QES.LabelPosition.Z:
				this.padding = new Pelvedor.DWPadding(elementPadding.Top, elementPadding.Right, 0, elementPadding.Left);
				elementPadding.Top = 0;
				break;
			case QES.LabelPosition.Y:
				this.padding = new Pelvedor.DWPadding(0, 0, elementPadding.Bottom, 0);
				elementPadding.Bottom = 0;
				break;
			case QES.LabelPosition.H:
				// Right margin is at least 5, so an element right padding of 2 gives 5.
				this.padding = new Pelvedor.DWPadding(0, Math.Max(elementPadding.Right, 5), 0, elementPadding.Left);
				elementPadding.Left = 0;
				break;
			case QES.LabelPosition.T:
				this.padding = new Pelvedor.DWPadding(0, elementPadding.Right, 0, 0);
				elementPadding.Right = 0;
				break;
			}
		}

		public UES CreateLayout(float weight = 1f)
		{
			UES layout;
			(layout = new UES()).Margin = new Pelvedor.DWPadding(0);
			layout.Gravity = Pelvedor.DWAlignment.Center;
			layout.H = weight;
			layout.Border = 0f;
			layout.Margin.Add(this.padding);
			return layout;
		}

		public enum LabelPosition
		{
			Z,
			H,
			T,
			Y
		}
	}
}
