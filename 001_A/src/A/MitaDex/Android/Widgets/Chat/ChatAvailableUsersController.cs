/*
 * Lists chat users fetched by a silent GET DataAction from the API's /chat/users endpoint. The
 * action is built in OnCreate with the current account, application and widget ids as parameters.
 * OnLoaded sets the title and the list layout before the base loads. Each loaded row gets a Title
 * and Subtitle and is then passed to an optional callback stored in the item parameters under
 * KeyCallback.
 */
using System;
using Android.OS;
using Android.Runtime;
using A.MitaDex.Mobile;
using A.MitaDex.Mobile.CMS;
using Pelvedor;
using Valvonix.Signature;

namespace A.MitaDex.Android.Widgets.Chat
{
	[ControllerViewIdentifier ("Chat__AvailableUsers")]
	internal sealed class ChatAvailableUsersController : ListWidgetController
	{
		internal const string KeyCallback = "Callback";

		DataAction mDataAction;

		public ChatAvailableUsersController (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
		{
		}
		public ChatAvailableUsersController ()
		{
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			InitializeDataAction ();
		}

		protected string ServiceUrl
		{
			get
			{
				return string.Format ("{0}/chat/users", App.MitaDex.ApiUrl);
			}
		}

		protected Action<CMSListContent> Callback
		{
			get
			{
				return ItemParameters.Get<Action<CMSListContent>> (ApplicationItem, KeyCallback, null);
			}
		}

		protected override void OnLoaded ()
		{
			this ["Title"] = Defines.GetLiteral ("ChatAvailableUsers");
			this ["Layout"] = "list";
			base.OnLoaded ();
		}

		void InitializeDataAction ()
		{
			mDataAction = DataAction.Create (ApplicationItem, ApplicationItem.Caption, ServiceUrl, "#datasource#", "#row#", Functions.ToType ("ChatUser"), CG.DataProviderMethod.GET);
			Guid accountId = SignatureApp.Current.ApplicationUserInstance.AccountId;
			mDataAction.Silently = true;
			mDataAction.SetParameterValue ("AccountId", accountId);
			mDataAction.SetParameterValue ("ApplicationId", SignatureApp.Current.ApplicationWidget ["ApplicationId"]);
			mDataAction.SetParameterValue ("WidgetId", SignatureApp.Current.ApplicationWidget ["WidgetId"]);
			// The current account id is wrapped in braces around Guid's default hyphenated form,
			// such as {1b4e28ba-2fa1-11d2-883f-00a0c91e6bf6}.
			this ["ExcludedAccount"] = string.Concat ("{", accountId.ToString (), "}");
		}

		protected override void OnContentLoaded (CMSListContent content)
		{
			// Subtitle comes from the row's Status value and Title from its Name. With no
			// callback, the row is only relabelled.
			content ["Subtitle"] = content.GetValue ("Status");
			content ["Title"] = content.Name;
			Action<CMSListContent> callback = Callback;
			if (callback != null)
			{
				callback (content);
			}
		}
	}
}
