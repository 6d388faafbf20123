// Stand-in for Mono.Android's Android.Views.InputMethods.ImeAction: the action key of the soft keyboard.
using System;

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ImeAction
	{
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
		Previous = 7,
	}
}
