// Stand-in for Mono.Android's Android.Content.IntentFilter: the actions a broadcast receiver takes.
using System.Collections.Generic;

namespace Android.Content
{
	public partial class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string>();

		public IntentFilter()
		{
		}

		public IntentFilter(string action)
		{
			AddAction(action);
		}

		public void AddAction(string action)
		{
			if (!actions.Contains(action))
				actions.Add(action);
		}

		public bool HasAction(string action)
		{
			return action != null && actions.Contains(action);
		}
	}
}
