namespace Pelvedor
{
	/// <summary>
	/// A view that shows the system messages that MainViewSystemMessageServiceManager queues: it opens the message
	/// view, shows a text, hides the view, and hears when the manager has flushed its queue at the end of start-up.
	/// </summary>
	internal interface ISystemMessageServiveViewClient
	{
		void DisplayMessageView();

		void ShowMessageText(string message);

		void HideView();

		void Initializationfinished();
	}
}
