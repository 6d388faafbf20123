using Android.Graphics;

namespace Pelvedor
{
	/// <summary>
	/// The action bar of the screen in front, for the registered actions of ActionsController.
	/// </summary>
	internal static class ActionBarController
	{
		/// <summary>
		/// The colour that action icons are tinted with: the icon colour of the current item's style,
		/// else of the app's theme.
		/// </summary>
		internal static Color GetIconColor()
		{
			var item = AppData.Services.IApplicationService.CurrentApplicationItem;
			return item != null && item.Style != null ? item.Style.IconColor : Theme.IconColor;
		}

		/// <summary>
		/// Builds the options menu of the screen in front again, so that it shows the actions as they
		/// are now (OnCreateOptionsMenu hands them to ActionsController.Update).
		/// </summary>
		internal static void ReloadActions()
		{
			UIManager.Execute(() =>
			{
				var activity = UIManager.CurrentActivity;
				if (activity != null && !activity.IsFinishing)
					activity.InvalidateOptionsMenu();
			});
		}
	}
}
