// Stand-in for Mono.Android's Android.Content.Res.ColorStateList: colors by view state. The first entry whose
// states all hold (a negative number: does not hold) gives the color.
using System.Linq;

namespace Android.Content.Res
{
	public partial class ColorStateList : Java.Lang.Object
	{
		readonly int[][] states;
		readonly int[] colors;

		public ColorStateList(int[][] states, int[] colors)
		{
			this.states = states;
			this.colors = colors;
		}

		/// <summary>The color of the entry with no states, else of the first entry.</summary>
		public int DefaultColor
		{
			get
			{
				for (int i = 0; i < states.Length; i++)
					if (states[i].Length == 0)
						return colors[i];
				return colors.Length > 0 ? colors[0] : 0;
			}
		}

		/// <summary>The color of the first entry whose states all hold in stateSet, else defaultColor.</summary>
		public int GetColorForState(int[] stateSet, int defaultColor)
		{
			stateSet = stateSet ?? new int[0];
			for (int i = 0; i < states.Length; i++)
				if (states[i].All(s => s < 0 ? !stateSet.Contains(-s) : stateSet.Contains(s)))
					return colors[i];
			return defaultColor;
		}
	}
}
