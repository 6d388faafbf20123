/*
 * Exposes navigation by name or by item ID as a command library; the Guid overloads call
 * UIManager.NavigateTo with false as its third argument, and the one-argument Guid form passes
 * animated as true.
 */
using System;

namespace Pelvedor
{
	internal sealed class NavigationCommandLibrary : ICommandMethodLibrary
	{
		public NavigationCommandLibrary ()
		{
		}

		public ExposureLevel LevelOfExposure {
			get { return ExposureLevel.PublicAndNonPublic; }
		}

		public string Name {
			get { return "Navigation"; }
		}

		public void Initialize ()
		{
		}

		[PelvedorMethod]
		internal void Navigate (string target)
		{
			UIManager.NavigateTo (target);
		}

		[PelvedorMethod]
		internal void Navigate (Guid itemId)
		{
			UIManager.NavigateTo (itemId, true, false);
		}

		[PelvedorMethod]
		internal void Navigate (Guid itemId, bool animated)
		{
			UIManager.NavigateTo (itemId, animated, false);
		}
	}
}
