using System;
using Pelvedor;

namespace A
{
	internal enum DXA
	{
		H = 0,
		Y = 1,
	}
	/// <summary>
	/// Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities
	/// </summary>
	[Obsolete("Was used by IntentFragment to pass UserVisibilityHint (Fragment Visibility) on to the background Activities")]
	internal interface CSH
	{
		bool UV { get; set; }
		event EventHandler<DataEventArgs<bool>> RV;
	}
}
