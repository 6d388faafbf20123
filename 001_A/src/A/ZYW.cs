/*
 * Android list widget registered as "Chat__AvailableUsers". It builds a POST request with a JSON
 * body to the ProjectUserTargetList endpoint when created, sending the current account id and the
 * application widget's "pi" and "ai" values. It also sets an account-specific "Origin" entry. Each
 * returned item gets its Name and UserName entries filled in and is then passed to an optional
 * callback stored in ApplicationItem under "Callback".
 */
namespace A
{
    using System;
    using Android.Runtime;
    using Pelvedor;
    using Pelvedor.DataModel;
    using Pelvedor.Webservice;
    using RR = Pelvedor.Webservice.Base;
#pragma warning disable CA1711
    /// <summary>
    /// Built in widget to select a user in chat, This widget is used to fetch all the users available for messaging
    /// </summary>
    [PW("Chat__AvailableUsers")]
    internal sealed class ZYW : GBW
	{
        internal const string QXE = "Callback";

        private EKW _request;

#pragma warning disable AvoidConstructorOverloads
        /// <summary>
        /// The handle constructor lets the Android runtime wrap an existing Java-side instance.
        /// </summary>
        public ZYW(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
#pragma warning restore AvoidConstructorOverloads

        public ZYW()
		{
        }

#pragma warning disable CA1062
#pragma warning disable AvoidParametersNotUsed
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
#pragma warning restore AvoidParametersNotUsed
        {
			base.OnCreate(savedInstanceState);
			JDW();
		}
#pragma warning restore CA1062

		protected string WDW
		{
			get { return $"{ILE.MitaDex.ApiUrl}User/ProjectUserTargetList"; }
		}

		#region utility functions
		protected Action<CMSListContent> VDW
		{
			// Null when no callback was supplied, in which case RSW skips the call.
			get { return BTE.I(ApplicationItem, "Callback", (Action<CMSListContent>)null); }
		}
		#endregion

        /// <inheritdoc />
        protected override void GWW()
		{
			// Content type and token entries are set before the base request setup runs.
			this["contentType"] = UDE.anf("application/json");
			this["__RequestVerificationToken"] = "Created dynamically";
            base.GWW();
		}

		protected void JDW()
        {
			_request = EKW.NK(ApplicationItem, ApplicationItem.Caption, WDW, "POST", "json", HW.ael("null"), Pelvedor.Environment.DataProviderMethod.GET);
			Guid accountId = ILE.FPE.G.X.ApplicationUserInstance.AccountId;
			_request.be_ = true;
			_request.SetParameterValue("id", accountId);
			_request.SetParameterValue("pi", ILE.FPE.G.X.ApplicationWidget["pi"]);
			_request.SetParameterValue("ai", ILE.FPE.G.X.ApplicationWidget["ai"]);
			this["Origin"] = "https://manage.example/" + accountId.ToString() + "/DataSource";
		}

		#region override item processing
		protected override void RSW(CMSListContent item)
		{
			// Name is copied from the item's field value, and UserName takes the item's Name
			// property.
			item["Name"] = item.GetValue("Name");
			item["UserName"] = item.Name;
			Action<CMSListContent> act = VDW;
			if (act != null)
			{
				act(item);
			}
		}
		#endregion
	}
#pragma warning restore CA1711
}
