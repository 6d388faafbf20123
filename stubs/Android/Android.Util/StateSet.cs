// Stand-in for Mono.Android's Android.Util.StateSet: the state set that matches every state.
using System.Collections.Generic;

namespace Android.Util
{
	public partial class StateSet : Java.Lang.Object
	{
		static readonly int[] wildCard = new int[0];

		StateSet()
		{
		}

		public static IList<int> WildCard
		{
			get { return wildCard; }
		}
	}
}
