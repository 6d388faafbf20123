namespace Pelvedor.Scripting
{
	/// <summary>
	/// The app's commands as the logic statements call them: those of the scripts, and Navigate,
	/// which opens an item as a new screen (where Goto goes back to it).
	/// </summary>
	[Preserve(AllMembers = true)]
	internal sealed partial class Application : AppCommands
	{
		internal void Navigate(ApplicationItem item)
		{
			if (item != null)
				UIManager.StartActivity(item);
		}
	}
}
