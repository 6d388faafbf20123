/*
 * Shows a list of chat users fetched from the chat users endpoint and hands the chosen user to a
 * callback passed in as an argument. OnCreate builds the web service with the signed-in account id
 * and the app and client keys. It also sets a filter that hides the current user from the list.
 * AMSetupControls sets the row template and header field before the base setup runs. A tapped row
 * gets extra fields before it is passed to the callback.
 */
using System;

using Android.OS;

using static Pelvedor.AppData;
using static Pelvedor.AppData.Services;
using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;

using MitaDex;

namespace Pelvedor.Widgets.Chat
{
	[Widget("Chat__AvailableUsers")]
	internal class AvailableUsersController : DLController
	{
		#region argument/property names

		internal const string HandleUserSelectedCallbackArgument = "Callback";

		#endregion

		private AMWebservice _getChatUsers;

		public AvailableUsersController()
		{
		}

		/// <summary>
		/// Constructor used by the Xamarin.Android runtime when it wraps an existing Java object
		/// handle.
		/// </summary>
		public AvailableUsersController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership)
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetupWebService();
		}


		protected virtual string EndpointUrl
		{
			get { return string.Format("{0}/chat/users", AppData.MitaDex.ApiUrl); }
		}

		protected virtual Action<CMSListContent> Callback
		{
			get { return ApplicationItem.GetArgument<Action<CMSListContent>>(HandleUserSelectedCallbackArgument); }
		}

		protected override void AMSetupControls()
		{
			this[ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Chat/Templates/ChatUserListItemTemplate.xml");
			this[HeaderFieldProperty] = "name";

			base.AMSetupControls();
		}

		protected virtual void SetupWebService()
		{
			_getChatUsers = AMWebservice.FromDefinitionForApplicationItem(ApplicationItem, ApplicationItem.Caption, EndpointUrl,
				"Widgets/Chat/Definitions/GetAvailableUsersInputDefinition.xml", "Widgets/Chat/Definitions/GetAvailableUsersOutputDefinition.xml", Global.DBGuid("bd122352-34e2-47c4-b35b-fd597c5e3b0a"), Environment.DataProviderMethod.GET);

			var currentUser = IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId;

			_getChatUsers.IsBasedOnStaticDefinition = true;
			_getChatUsers.SetParameterValue("AM-UserId", currentUser);
			_getChatUsers.SetParameterValue("AM-AppKey", IApplicationService.CurrentApplication.ApplicationWidget["ApiAppKey"]);
			_getChatUsers.SetParameterValue("AM-ClientKey", IApplicationService.CurrentApplication.ApplicationWidget["ApiClientKey"]);

			// Hides the signed-in user from the list; for account id 42 the expression is id1 !=
			// "42".
			this[FilterExpressionProperty] = "id1 != \"" + currentUser.ToString() + "\"";
		}

		protected override void HandleItemSelected(CMSListContent selectedItem)
		{
			// Copies the row id and display name into the fields under which the selected item is
			// handed on. When no callback argument was supplied, nothing else happens.
			selectedItem["TargetUserIdentifier"] = selectedItem.GetValue("id1");
			selectedItem["FullName"] = selectedItem.Name;

			var callback = Callback;

			callback?.Invoke(selectedItem);
		}
	}
}
