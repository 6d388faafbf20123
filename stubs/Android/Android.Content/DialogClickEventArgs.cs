// Stand-in for Mono.Android's Android.Content.DialogClickEventArgs: which button or item of a dialog was clicked.
using System;

namespace Android.Content
{
	public partial class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		/// <summary>The item's position, or for a button DialogButtonType's value (-1 positive, -2 negative, -3 neutral).</summary>
		public int Which { get; }
	}
}
