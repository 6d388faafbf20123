using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="UIManager"/>'s back-pressed handlers under the name O that other copies (the framework's
	/// Widgets/Views/DataListView, LocationMapViewHandler, EditCartItemFragment, OrderDetailsFragment, TPE) call them by,
	/// as BX.N.
	/// </summary>
	internal static class AV
	{
		internal static event Func<bool> O
		{
			add { UIManager.OnBackPressedAction += value; }
			remove { UIManager.OnBackPressedAction -= value; }
		}
	}
}
