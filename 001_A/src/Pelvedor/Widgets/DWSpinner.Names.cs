using System;

namespace Pelvedor.Widgets
{
	partial class DWSpinner
	{
		internal event Action R
		{
			add { OnValueChanged += value; }
			remove { OnValueChanged -= value; }
		}

		internal int G
		{
			get { return Value; }
			set { Value = value; }
		}
	}
}
