/*
 * Runs the attendees list widget. OnCreate sets up two web services, the list templates and search
 * fields, and any missing child items. Each OnShow applies the favorites-only setting, refreshes
 * the views, rebuilds the setup if either service is missing, and posts the current user as an
 * attendee. The outcome of that post is kept in the settings flags "IsAttendee" and
 * "DidShowFailureMessage". Because of these flags, repeated posts only act on the first success
 * and show the failure message once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Pelvedor.DataModel;
using static Pelvedor.Environment;
using Pelvedor.Services;

namespace Pelvedor.Widgets.Attendees
{
	class ATController : DLController
	{
		/// <summary>
		/// Property keys read through the indexer; when unset they are treated as "True" by the two
		/// properties below.
		/// </summary>
		internal const string IsFavoritesEnabledProperty = "IsFavoritesEnabled";
		internal const string IsSearchEnabledProperty = "IsSearchEnabled";

		#region Fields

		AMWebservice _getAttendeesWebService;
		AMWebservice _markAsAttendeeWebService;
		/// <summary>
		/// Cached empty-view text, filled on first read of EmptyText.
		/// </summary>
		string _emptyText;

		#endregion

		#region Properties

		internal string AttendeesBaseUrl => $"{AppData.MitaDex.ApiUrl}/attendees/";
		/// <summary>
		/// A null or empty property becomes "True" before DBBool converts it, so search stays
		/// enabled unless it is set to something else.
		/// </summary>
		internal bool IsAttendeesSearchEnabled => MitaDex.Global.DBBool(this[IsSearchEnabledProperty].OrWhenNullOrEmpty("True"));
		internal bool IsAttendeesFavoritesEnabled => MitaDex.Global.DBBool(this[IsFavoritesEnabledProperty].OrWhenNullOrEmpty("True"));
		/// <summary>
		/// Takes the configured empty-view text or, if that is null or empty, the localized
		/// default. The result is cached, so later reads skip the lookup unless the cached value is
		/// empty.
		/// </summary>
		internal string EmptyText { get { return string.IsNullOrEmpty(_emptyText) ? (_emptyText = this[EmptyViewTextProperty].OrWhenNullOrEmpty(L.S["There are no attendees yet"])) : _emptyText; } }

		#endregion

		#region Constructors

		public ATController(IntPtr ptr, global::Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) {}

		public ATController() {}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetupAttendeesController();
		}

		public override void OnShow()
		{
			base.OnShow();

			if (DataContainer != null)
			{
				// Only the exact value "1" turns on favorites-only; null or any other value shows
				// every attendee.
				DataContainer.ShowOnlyFavorites = this.ApplicationItem["favorites_only"] == "1";
				NotifyAllViews();
			}

			// EnsureRegistration below uses _markAsAttendeeWebService directly, so the setup is
			// rerun when either service is null. The child-item checks in SetupChildItems keep a
			// rerun from adding duplicates.
			if (_markAsAttendeeWebService == null || _getAttendeesWebService == null)
				SetupAttendeesController();

			// Posts the registration on every show; the success and failure handlers use the
			// stored flags to avoid repeating their effects.
			EnsureRegistration();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Left empty, so no favorite button is set up here; whether favorites are allowed is set
		/// through AllowFavoritesProperty instead.
		/// </summary>
		protected override void SetupFavoriteButtonInternal()
		{
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Returns the refresh task; OnShow calls this without awaiting it.
		/// </summary>
		internal Task NotifyAllViews()
		{
			return NotifyAllViewsAsync();
		}

		#endregion

		#region Private Methods

		void SetupAttendeesController()
		{
			SetupWebServices();
			SetupTemplateAndProperties();
			SetupChildItems();
		}

		/// <summary>
		/// Builds a new pair of service instances on each call, so the handlers subscribed below
		/// belong to the current instances only.
		/// </summary>
		void SetupWebServices ()
		{
			// GET service for the attendee list, bound to this application item and to the static
			// input and output definitions. The app and client keys come from the application
			// widget.
			_getAttendeesWebService = AMWebservice.FromDefinitionForApplicationItem(ApplicationItem, ApplicationItem.Caption, AttendeesBaseUrl, "Widgets/Attendees/Definitions/GetAttendeesInputDefinition.xml", "Widgets/Attendees/Definitions/GetAttendeesOutputDefinition.xml", MitaDex.Global.DBGuid("4023594e-7a1c-406e-be60-02093f648d35"), DataProviderMethod.GET);
			_getAttendeesWebService.IsBasedOnStaticDefinition = true;
			_getAttendeesWebService.SetParameterValue("AM-AppKey", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["ApiAppKey"]);
			_getAttendeesWebService.SetParameterValue("AM-ClientKey", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["ApiClientKey"]);

			// POST service that registers the current account as an attendee at
			// "<AttendeesBaseUrl>attendee". Its user id is the account id at the time of setup.
			_markAsAttendeeWebService = AMWebservice.FromDefinition($"{ApplicationItem.Caption}MarkAsAttendee", $"{AttendeesBaseUrl}attendee", "Widgets/Attendees/Definitions/PutAttendeesInputDefinition.xml", "Widgets/Attendees/Definitions/PutAttendeesOutputDefinition.xml", DataProviderMethod.POST);
			_markAsAttendeeWebService.SetParameterValue("AM-UserId", AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId);
			_markAsAttendeeWebService.SetParameterValue("AM-AppKey", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["ApiAppKey"]);
			_markAsAttendeeWebService.SetParameterValue("AM-ClientKey", AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget["ApiClientKey"]);
			_markAsAttendeeWebService.OnSuccess += HandleRegistrationCompleted;
			_markAsAttendeeWebService.OnFailure += HandleRegistrationFailure;
		}

		void HandleRegistrationFailure(object sender, AMWebserviceOnFailedEventArgs e)
		{
			// Does nothing once the user is a registered attendee, or after the message has been
			// shown once. This keeps repeated failed posts on each OnShow from showing the dialog
			// again.
			if (MitaDex.Global.DBBool(AppData.Services.IApplicationSettingsService.LoadValue("IsAttendee", false)) || MitaDex.Global.DBBool(AppData.Services.IApplicationSettingsService.LoadValue("DidShowFailureMessage", false)))
				return;

			AppData.Services.IApplicationSettingsService.SaveValue ("DidShowFailureMessage", true);
			ShowMessage(L.S ["Something went wrong"], L.S ["We ran into some technical dificulties but don't worry we will keep trying."]);
		}

		void HandleRegistrationCompleted(object sender, AMWebserviceOnSuccessEventArgs e)
		{
			// Only the first success changes anything: it sets IsAttendee and asks the search
			// service, when one exists, to update.
			if (MitaDex.Global.DBBool(AppData.Services.IApplicationSettingsService.LoadValue("IsAttendee", false)))
				return;

			AppData.Services.IApplicationSettingsService.SaveValue ("IsAttendee", true);
			AppData.Services.IApplicationSearchService?.Update (true);
		}

		void SetupTemplateAndProperties()
		{
			// Both templates are read from app resources; the detail template is also used for the
			// "About" child below.
			this[ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Attendees/Templates/AttendeesListItemTemplate.xml");
			this[DetailTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Attendees/Templates/AttendeesDetailTemplate.xml");
			this[AllowFavoritesProperty] = IsAttendeesFavoritesEnabled.ToString();

			if (IsAttendeesSearchEnabled)
			{
				// Search fields are "||"-separated; the lookup fields use dotted paths into nested
				// values of each record.
				this[SearchFieldsProperty] = "fullname||headline||summary";
				this[SearchLookupFieldsProperty] = "jobs.values.companyname||skills.values1.name";
			}

			// Writes the resolved text back, so the property now holds the default when it was
			// empty.
			this[EmptyViewTextProperty] = EmptyText;
			this[HeaderFieldProperty] = "fullname";
		}

		void SetupChildItems()
		{
			// Looks for an existing detail child by widget id, compared without case, so a second
			// setup does not add another "About" child.
			if (ApplicationItem.Children.FirstOrDefault(child => string.Equals(child.WidgetId, "C6780B44-BA46-48A3-9FBE-D5221947F097", StringComparison.OrdinalIgnoreCase)) == null)
			{
				var detailApplicationItem = ApplicationItem.CreateChild(L.S["About"], typeof(ATDetailController));
				detailApplicationItem.IsClientOnly = false;
				detailApplicationItem.WidgetId = "C6780B44-BA46-48A3-9FBE-D5221947F097";
				detailApplicationItem.Widget = "LijstDetail";
				detailApplicationItem["template"] = FileManager.ReadResourceAsString("Widgets/Attendees/Templates/AttendeesDetailTemplate.xml");
			}

			// The experience child is only added when a login provider named linkedin is
			// supported, and only if no child with widget "Attendees__Experience" exists yet.
			if (AppData.Services.IApplicationUserAccountService.SupportedLoginProviders.Any(provider => string.Equals(provider.Name, "linkedin", StringComparison.OrdinalIgnoreCase)))
			{
				if (ApplicationItem.Children.FirstOrDefault(child => string.Equals(child.Widget, "Attendees__Experience", StringComparison.OrdinalIgnoreCase)) == null)
				{
					var experienceApplicationItem = ApplicationItem.CreateChild(L.S["Experience"], typeof(DLController));
					experienceApplicationItem.IsClientOnly = false;
					experienceApplicationItem.WidgetId =  "8F2C102E-FBD6-E111-BE16-00155D130A1E";
					experienceApplicationItem.Widget = "Attendees__Experience";
					experienceApplicationItem[ItemTemplateProperty] = FileManager.ReadResourceAsString("Widgets/Attendees/Templates/ExperienceListItemTemplate.xml");
					experienceApplicationItem[SearchFieldsProperty] = string.Empty;
					experienceApplicationItem[SearchLookupFieldsProperty] = string.Empty;
					experienceApplicationItem[EmptyViewTextProperty] = L.S["We don't have any job information..."];
					// The experience list shares this widget's DataProviderId but reads from its
					// own table id.
					experienceApplicationItem.AddProperty("DataProviderId", this["DataProviderId"]).AddProperty("DataProviderTableId", "9f0490d5-10e0-44fb-816b-b99b518e12d3");
				}
			}
		}

		void EnsureRegistration()
		{
			_markAsAttendeeWebService.Execute();
		}

		#endregion
	}
}
