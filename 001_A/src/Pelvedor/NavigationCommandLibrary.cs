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

		[CommandMethod]
		internal void Navigate (string target)
		{
			// Exposed by the "Navigation" library name so commands can call it; the Guid overloads
			// default to animated and pass false as the third argument.
			NavigationService.Navigate (target);
		}

		[CommandMethod]
		internal void Navigate (Guid itemId)
		{
			NavigationService.Navigate (itemId, true, false);
		}

		[CommandMethod]
		internal void Navigate (Guid itemId, bool animated)
		{
			NavigationService.Navigate (itemId, animated, false);
		}
	}
}
