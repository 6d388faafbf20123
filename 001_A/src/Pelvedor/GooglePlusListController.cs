/*
 * Prepares an application item for GooglePlusListController before it is shown. It sets the list
 * templates, makes sure three web service entries exist and adds a child controller for more
 * comments. Each entry is looked up by a name formatted from the item's Id and is created only
 * when missing, so repeated calls reuse existing entries. The first two entries get a parameter on
 * every call, built by DUI.Q from the Account and Username values.
 */
using A;
using System;
using System.Linq;
using Pelvedor.Resources;

namespace Pelvedor
{
	/// <summary>
	/// Shows the Google plus list of an users
	/// </summary>
	[GK("GooglePlus")]
	internal sealed class GooglePlusListController : KTK
	{
		internal const string Account = "account";
		internal const string Username = "username";

		public GooglePlusListController()
		{

		}

		/// <summary>
		/// Required for Android
		/// </summary>
		public GooglePlusListController(IntPtr x, global::Android.Runtime.JniHandleOwnership y)
			: base(x, y)
		{

		}

		public static void PreInitializeWidget(DPI applicationItem)
		{
			DPI widgetTemplateDpi = RUI.I(applicationItem, MBZ.I(17423), TemplateResources.GooglePlusListItem);
			RUI.I(widgetTemplateDpi, MBZ.I(252206), TemplateResources.GooglePlusHeaderTemplate);

			String key = String.Format(MBZ.I(271219), applicationItem.Id);
			// The lookup by the per-item name ignores case; a new entry is created only when
			// nothing matches.
			OEK googleWSI = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(key, StringComparison.OrdinalIgnoreCase);
			if (googleWSI == null)
			{
				googleWSI = OEK.XE(applicationItem, key, MBZ.I(272575), MBZ.I(272713), MBZ.I(272834), new Guid(MBZ.I(272957)), PB.DataProviderMethod.GET);
			}
			// This call sits outside the if, so an entry that already existed also receives the
			// current account value.
			googleWSI.SetParameterValue(MBZ.I(130217), DUI.Q(applicationItem[Account], applicationItem[Username]));

			String googleCommentId = String.Format(MBZ.I(273030), applicationItem.Id);
			OEK googleCommentsDataProviderInfo = AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(googleCommentId, StringComparison.OrdinalIgnoreCase);
			if (googleCommentsDataProviderInfo == null)
			{
				// This entry is added to the current application's Webservices directly, and the
				// item gets a reference to its XE value. The other entries are created through
				// OEK.XE overloads that take an item.
				googleCommentsDataProviderInfo = OEK.XE(googleCommentId, MBZ.I(273101), MBZ.I(273202), MBZ.I(273338), PB.DataProviderMethod.GET);
				AppData.Services.IApplicationService.CurrentApplication?.Webservices.Add(googleCommentsDataProviderInfo);

				RUI.I(RUI.I(applicationItem, MBZ.I(253131), googleCommentsDataProviderInfo.XE), MBZ.I(252153), MBZ.I(273476));
			}
			googleCommentsDataProviderInfo.SetParameterValue(MBZ.I(130217), DUI.Q(applicationItem[Account], applicationItem[Username]));

			// A child whose widget already matches is reused, so a second call adds no duplicate
			// comments controller.
			DPI moreCommentsController = applicationItem.Children.FirstOrDefault(c => String.Equals(c.Widget, MBZ.I(579527), StringComparison.OrdinalIgnoreCase));
			if (moreCommentsController == null)
			{
				moreCommentsController = RUI.I(RUI.I(RUI.I(applicationItem.UE(NZ.O[MBZ.I(64677)], AUI.U(MBZ.I(270051))),
					MBZ.I(17423), TemplateResources.GooglePlusCommentsListItem),
					MBZ.I(251654), NZ.O[MBZ.I(273549)]),
					MBZ.I(252206), TemplateResources.GooglePlusCommentsHeaderTemplate);
				// The child takes the parent's widget and is marked as a data source rather than
				// client-only.
				moreCommentsController.Widget = applicationItem.Widget;
				moreCommentsController.WidgetId = MBZ.I(119995);
				moreCommentsController.IsClientOnly = false;
				moreCommentsController.IsDataSource = true;
			}

			String moreGoogleCommentId = String.Format(MBZ.I(273592), applicationItem.Id);
			// The third entry is tied to the comments child, not to the list item. Only its
			// existence is checked, and no parameter is set on it.
			if (AppData.Services.IApplicationService.CurrentApplication.GetWebserviceByName(moreGoogleCommentId, StringComparison.OrdinalIgnoreCase) == null)
			{
				OEK.XE(moreCommentsController, moreGoogleCommentId, MBZ.I(273657), MBZ.I(273784), MBZ.I(273920), new Guid(MBZ.I(274058)), PB.DataProviderMethod.GET);
			}
		}
	}
}
