/*
 * Drives the attendees list. OnCreate, and EVL when a request is missing, call Initialize, which
 * creates two requests, writes display settings into this item's values and adds missing child
 * items. EVL also sets AAN's favorites-only flag, starts a refresh without awaiting it, and runs
 * the favorites sync request. The sync handlers share two persisted settings flags: a success
 * refreshes qv once, and a failure alert appears once and not after any success.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace A
{
    internal sealed class AttendeesListController : NZN
    {
        internal const string FavoritesEnabledSetting = "IsFavoritesEnabled";
        internal const string SearchEnabledSetting = "IsSearchEnabled";
        private NTN itemsRequest;
        private NTN favoritesSyncRequest;
        /// <summary>
        /// Caches the resolved template name for TemplateName.
        /// </summary>
        private string templateName;

        public AttendeesListController(
            IntPtr handle,
            Android.Runtime.JniHandleOwnership transfer)
            : base(
                handle,
                transfer) { }

        public AttendeesListController() { }

        public override void OnCreate(
            Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Initialize();
        }

        public override void EVL()
        {
            base.EVL();

            if (AAN != null)
            {
                // Favorites-only mode is on only when the item's value exactly equals this string.
                AAN.ShowOnlyFavorites = ApplicationItem[
                    OJK.N(285615)] == OJK.N(3026);
                // The refresh task is discarded, so EVL does not wait for it and its exceptions
                // are not observed here.
                Task _ = RefreshAsync();
            }

            // After OnCreate both requests exist. This branch runs only if EVL comes first or a
            // request is null, and it also reapplies settings and child items.
            if (favoritesSyncRequest == null || itemsRequest == null)
            {
                Initialize();
            }

            // The sync runs each time EVL runs, not only the first time.
            ExecuteFavoritesSync();
        }

        /// <summary>
        /// The sync request posts to this URL with "/update" appended.
        /// </summary>
        internal string FavoritesApiUrl => string.Format("{0}/favorites", UBL.MitaDex.ApiUrl);

        internal bool IsSearchEnabled => BN.W(GSL.Q(this[OJK.N(285673)], OJK.N(285704)));

        internal bool IsFavoritesEnabled => BN.W(GSL.Q(this[OJK.N(285713)], OJK.N(285704)));

        internal string TemplateName
        {
            get
            {
                // A non-empty name is cached for good, while an empty result is looked up again on
                // the next call.
                if (string.IsNullOrEmpty(templateName))
                {
                    templateName = GSL.Q(this[OJK.N(250383)], AK.J[OJK.N(285750)]);
                }

                return templateName;
            }
        }

        protected override void YNN()
        {
        }

        private void Initialize()
        {
            CreateRequests();
            ApplySettings();
            EnsureChildItems();
        }

        private void CreateRequests()
        {
            itemsRequest = NTN.OT(ApplicationItem, ApplicationItem.Caption, FavoritesApiUrl, "IsFavoritesEnabled", false.ToString(), BN.ael("items"), Pelvedor.Environment.DataProviderMethod.GET);
            itemsRequest.be_ = true;
            itemsRequest.SetParameterValue(OJK.N(285510), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[OJK.N(285529)]);
            itemsRequest.SetParameterValue(OJK.N(285548), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[OJK.N(285573)]);

            // The sync is a POST carrying the user's AccountId plus the same two
            // application-widget values as the items request.
            favoritesSyncRequest = NTN.OT(ApplicationItem.Caption + "_sync", $"{FavoritesApiUrl}/update", "ATController_FavItemsSync", OJK.N(286299), Pelvedor.Environment.DataProviderMethod.POST);
            favoritesSyncRequest.SetParameterValue(OJK.N(262702), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationUserInstance.AccountId);
            favoritesSyncRequest.SetParameterValue(OJK.N(285510), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[OJK.N(285529)]);
            favoritesSyncRequest.SetParameterValue(OJK.N(285548), Pelvedor.AppData.Services.IApplicationService.CurrentApplication.ApplicationWidget[OJK.N(285573)]);

            // Each CreateRequests builds a new request object, so these handlers attach to the
            // fresh instance.
            favoritesSyncRequest.GF += OnFavoritesSynced;
            favoritesSyncRequest.UF += OnFavoritesSyncFailed;
        }

        private void OnFavoritesSyncFailed(
            object sender,
            WFN e)
        {
            // The alert is skipped once either flag is set: after any successful sync, or after
            // the alert was already shown.
            if (BN.W(Pelvedor.AppData.Services.IApplicationSettingsService.LoadValue("ChatAlertNotificationReceived", false)) ||
                BN.W(Pelvedor.AppData.Services.IApplicationSettingsService.LoadValue("ChatAlertNotificationHandled", false)))
            {
                return;
            }

            // The flag is stored before the message appears, so repeated failures can't stack
            // alerts.
            Pelvedor.AppData.Services.IApplicationSettingsService.SaveValue("ChatAlertNotificationHandled", true);
            PKN(
                AK.J[OJK.N(218745)],
                AK.J[OJK.N(286488)],
                null,
                null);
        }

        private void OnFavoritesSynced(
            object sender,
            CFN e)
        {
            // Only the first success sets the flag and triggers qv.QP; later successes return
            // here.
            if (BN.W(Pelvedor.AppData.Services.IApplicationSettingsService.LoadValue("ChatAlertNotificationReceived", false)))
            {
                return;
            }

            Pelvedor.AppData.Services.IApplicationSettingsService.SaveValue("ChatAlertNotificationReceived", true);

            if (qv != null)
            {
                qv.QP(true);
            }
        }

        private void ApplySettings()
        {
            this[OJK.N(17417)] = RIL.anf(OJK.N(286640));
            this[OJK.N(119815)] = RIL.anf(OJK.N(286755));
            // Stored as the text of the bool ("True" or "False").
            this[OJK.N(33089)] = IsFavoritesEnabled.ToString();

            // When search is disabled these two keys are not written and keep any earlier values.
            if (IsSearchEnabled)
            {
                this[OJK.N(250453)] = OJK.N(286866);
                this[OJK.N(250478)] = OJK.N(286921);
            }

            // Writes the resolved name back under the key TemplateName reads, so a fallback value
            // becomes the stored one.
            this[OJK.N(250383)] = TemplateName;
            this[OJK.N(251544)] = "Chat.Caption";
        }

        private void EnsureChildItems()
        {
            // The detail child is found by its widget id, so repeated Initialize calls add it only
            // once.
            if (ApplicationItem.Children.FirstOrDefault(
                item => string.Equals(
                    item.WidgetId,
                    "96a57752-20dc-4f74-937a-bf742290c145",
                    StringComparison.OrdinalIgnoreCase)) == null)
            {
                GPL m = ApplicationItem.BT(AK.J[OJK.N(287027)], typeof(AttendeeDetailController));
                m.IsClientOnly = false;
                m.WidgetId = "96a57752-20dc-4f74-937a-bf742290c145";
                m.Widget = OJK.N(268922);
                m[OJK.N(45771)] = RIL.anf(OJK.N(286755));
            }

            // The second child is added only when a login provider of this name is supported, and
            // duplicates are detected by its Widget value.
            if (Pelvedor.AppData.Services.IApplicationUserAccountService.SupportedLoginProviders.Any(
                account => string.Equals(
                    account.Name,
                    OJK.N(63083),
                    StringComparison.OrdinalIgnoreCase)))
            {
                if (ApplicationItem.Children.FirstOrDefault(
                    item => string.Equals(
                        item.Widget,
                        OJK.N(287059),
                        StringComparison.OrdinalIgnoreCase)) == null)
                {
                    GPL id = ApplicationItem.BT(AK.J[OJK.N(287038)], typeof(NZN));
                    id.IsClientOnly = false;
                    id.WidgetId = "033d8323-a6f6-45dd-8767-d04c4a0fa57b";
                    id.Widget = OJK.N(287059);

                    id[OJK.N(17417)] = RIL.anf(OJK.N(287102));

                    id[OJK.N(250453)] = string.Empty;
                    id[OJK.N(250478)] = string.Empty;
                    id[OJK.N(250383)] = AK.J[OJK.N(287219)];
                    // The nested CSL.N calls add two values to the new child, the first copied
                    // from this list's own "__AttendeesNotes" entry.
                    GPL notesItem = CSL.N(
                        CSL.N(
                            id,
                            "__AttendeesNotes",
                            this["__AttendeesNotes"]),
                        OJK.N(198931),
                        OJK.N(287292));
                }
            }
        }

        private void ExecuteFavoritesSync()
        {
            // Success and failure are handled through the GF and UF handlers attached in
            // CreateRequests.
            ReadOnlyCollection<LJL> response = favoritesSyncRequest.Execute();
        }

        /// <summary>
        /// The refresh is delegated to auw.
        /// </summary>
        internal Task RefreshAsync() => auw();
    }
}
