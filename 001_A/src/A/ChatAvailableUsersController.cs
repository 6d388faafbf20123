/*
 * Shows a list of chat users fetched from a remote provider and passes the chosen user to a
 * callback configured on the application item. OnCreate builds the provider before setup, filling
 * in the current account id and two application-widget values as parameters and storing an
 * account-specific setting on the controller. AMSetupControls then writes template and layout
 * settings ahead of the base setup that reads them. When the base list reports a selection,
 * HandleItemSelected copies two values onto the item and runs the callback, if one is set.
 */
using System;
using Android.Runtime;
using AndroidOS = Android.OS;
using Pelvedor;
using MitaDex;

namespace A
{
	[FLJ ("Chat__AvailableUsers")]
	internal sealed class ChatAvailableUsersController : Pelvedor.Widgets.DLController
	{
		internal const string CallbackParameterName = "Callback";

		private PGT _provider;

		public ChatAvailableUsersController (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
		{
		}

		public ChatAvailableUsersController ()
		{
		}

		/// <summary>
		/// The provider is built in OnCreate, before AMSetupControls runs, so that the account-based setting it
		/// writes is already there.
		/// </summary>
		public override void OnCreate (AndroidOS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);  
			InitializeDataProvider ();
		}

		protected string UrlValue
		{
			get
			{
				return string.Format (BWU.J (162862), MRT.MitaDex.ApiUrl);
			}
		}

		protected Action<CMSListContent> ParameterizeDataProvider
		{
			// Yields null when the application item has no such setting; HandleItemSelected checks
			// for that before invoking it.
			get { return THT.G<Action<CMSListContent>> (ApplicationItem, BWU.J (162891), null); }
		}

		/// <summary>
		/// The template and layout settings must be written before base.AMSetupControls, which reads them.
		/// </summary>
		protected override void AMSetupControls ()
		{
			this [BWU.J (85477)] = A.UCT.ams (BWU.J (162908));
			this [BWU.J (157247)] = BWU.J (86083);

			base.AMSetupControls ();
		}

		protected void InitializeDataProvider ()
		{
			_provider = PGT.FromDefinitionForApplicationItem (
				ApplicationItem,
				ApplicationItem.Caption,
				UrlValue,
				BWU.J (163011),
				BWU.J (163134),
				Global.DBGuid ((object)BWU.J (163259)),
				Pelvedor.Environment.DataProviderMethod.GET);

			Guid accountId = Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId;

			_provider.IsBasedOnStaticDefinition = true;
			_provider.SetParameterValue (BWU.J (161319), accountId);
			_provider.SetParameterValue (BWU.J (160931), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget [BWU.J (160950)]);
			_provider.SetParameterValue (BWU.J (160969), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget [BWU.J (160994)]);

			// The account id is placed between two fixed strings, so each account gets its own
			// value for this setting.
			this [BWU.J (158936)] = string.Concat (BWU.J (163332), accountId.ToString (), BWU.J (163349));
		}

		protected override void HandleItemSelected (CMSListContent item)
		{
			item [BWU.J (163352)] = item.GetValue (BWU.J (153558));
			item [BWU.J (163393)] = item.Name;

			var callBack = ParameterizeDataProvider;
			if (callBack != null)
			{
				callBack (item);
			}
		}
	}
}
