/*
 * Exposes navigation to the command layer: each attributed NavigateTo overload forwards a string
 * or GUID destination to UIManager.
 */
using System;

namespace Pelvedor
{
	internal class UICommandMethodLibrary : ICommandMethodLibrary
	{
		#region ICommandMethodLibrary implementation

		public ExposureLevel LevelOfExposure {
			get { return ExposureLevel.PublicAndNonPublic; }
		}

		public string Name {
			get { return "UICommandMethodLibrary"; }
		}

		public void Initialize ()
		{
		}

		[PelvedorMethod]
		internal void NavigateTo (string destination)
		{
			UIManager.NavigateTo (destination);
		}

		/// <summary>
		/// A bare GUID navigates with force set to true; both GUID overloads pass false as the
		/// third argument.
		/// </summary>
		[PelvedorMethod]
		internal void NavigateTo (Guid destination)
		{
			UIManager.NavigateTo (destination, true, false);
		}

		[PelvedorMethod]
		internal void NavigateTo (Guid destination, bool force)
		{
			UIManager.NavigateTo (destination, force, false);
		}

		#endregion
	}
}
