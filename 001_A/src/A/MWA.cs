/*
 * Reads the htmlred.-prefixed settings of a GWA owner and shares its LWA. The constructor reads an
 * expression, a position and the content settings. TakePadding then moves one side of a given
 * padding into this anchor's padding, and CreateLayout adds that anchor padding to the margin of a
 * new OWA, so TakePadding should come first.
 */
using System;
using Pelvedor;

namespace A
{
	internal sealed class MWA : IWA
	{
		private GWA parent;
		private DWPadding anchorPadding;
		private MWA.CWA position;
		private DLA valueExpression;
		
		public MWA(string expression, GWA owner) : base(owner.Settings)
		{
			// Set before anything else, because GetRawValue, which the constructor calls, reads
			// through parent.
			parent = owner;
			ValueExpression = FQA.Q(expression, GWA.MJ, null);
			MWA.CWA parsedPosition;
			// The parse ignores case, and a missing or unknown value leaves Position at J, the
			// enum's first member.
			if (Enum.TryParse<MWA.CWA>(GetRawValue("position"), true, out parsedPosition))
			{
				Position = parsedPosition;
			}
			ApplyContentSettings();
		}
		
		public MWA.CWA Position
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
		
		public DLA ValueExpression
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
		
		public bool IsTopOrBottom
		{
			get
			{
				return Position == MWA.CWA.J || Position == MWA.CWA.O;
			}
		}
		
		protected override string GetRawValue(string key)
		{
			return parent[string.Format("htmlred.{0}", key)];
		}
		
		public void TakePadding(DWPadding padding)
		{
			// Padding is taken only once; a later call runs WDA.JJ and changes neither padding.
			if (anchorPadding != null)
			{
				WDA.JJ("redTopAnchor", new object[0]);
				return;
			}
			// Each position copies sides into anchorPadding and zeroes one side on the caller's
			// padding.
			switch (Position)
			{
			case MWA.CWA.J:
				anchorPadding = new DWPadding(padding.Top, padding.Right, 0, padding.Left);
				padding.Top = 0;
				return;
			case MWA.CWA.N:
				// Right is at least 5; for example Right 2 gives 5, and Left is moved while the
				// caller keeps its Right.
				anchorPadding = new DWPadding(0, Math.Max(padding.Right, 5), 0, padding.Left);
				padding.Left = 0;
				return;
			case MWA.CWA.W:
				anchorPadding = new DWPadding(0, padding.Right, 0, 0);
				padding.Right = 0;
				return;
			case MWA.CWA.O:
				anchorPadding = new DWPadding(0, 0, padding.Bottom, 0);
				padding.Bottom = 0;
				return;
			default:
				return;
			}
		}
		
		/// <summary>
		/// The weight is stored in N, and the margin is zero plus whatever TakePadding captured.
		/// </summary>
		public OWA CreateLayout(float weight = 1f)
		{
			OWA oWA = new OWA();
			oWA.Margin = new DWPadding(0);
			oWA.Gravity = DWAlignment.Center;
			oWA.N = weight;
			oWA.Border = 0f;
			OWA oWA2 = oWA;
			oWA2.Margin = oWA2.Margin.Add(anchorPadding);
			return oWA2;
		}

		public enum CWA
		{
			J,
			N,
			W,
			O,
		}
	}
}
