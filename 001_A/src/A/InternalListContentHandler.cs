/*
 * Serves many list widget types through one handler, registered under each attribute name. For
 * each settings instance it reuses a content source built earlier, or builds one. A settings
 * instance that names a widget instance id gets a dual source; any other gets a source read from
 * the settings and their data table id. The result is stored under the settings id and receives
 * the settings as its ApplicationItem.
 */
using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
    [InternalRpcContentHandler("Chat__AvailableUsers")]
    [InternalRpcContentHandler("Appointments__AvailableTimeSlots")]
    [InternalRpcContentHandler("DataList")]
    [InternalRpcContentHandler("Comments")]
    [InternalRpcContentHandler("Lijst", 0)]
    [InternalRpcContentHandler("IBeacon")]
    [InternalRpcContentHandler("DuckHunt")]
    [InternalRpcContentHandler("Appointments__AppointmentTypes")]
    [InternalRpcContentHandler("Appointments__AppointmentResources")]
    [InternalRpcContentHandler("Appointments")]
    [InternalRpcContentHandler("LookupField")]
    [InternalRpcContentHandler("FoodOrdering")]
    [InternalRpcContentHandler("FAQ")]
    [InternalRpcContentHandler("Discografie")]
    [InternalRpcContentHandler("Personen")]
    [InternalRpcContentHandler("Locaties")]
    [InternalRpcContentHandler("Muziek", 2, "soundcloud")]
    [InternalRpcContentHandler("Spotify")]
    [InternalRpcContentHandler("Attendees__Experience")]
    [InternalRpcContentHandler("Muziek", 1, "CMS")]
    [InternalRpcContentHandler("SpotifyTrackList")]
    [InternalRpcContentHandler("PDF")]
    [InternalRpcContentHandler("Link2")]
    [InternalRpcContentHandler("Attendees")]
    [InternalRpcContentHandler("VideoYouTubeChannelDataSource")]
    [InternalRpcContentHandler("GooglePlus")]
    [InternalRpcContentHandler("Link")]
    [InternalRpcContentHandler("Producten")]
    internal sealed class InternalListContentHandler : AdaptedInternalWidgetBase<ListContentSource>, IValueExchangeHandler
    {
        internal const string DataTableId = "DataTableId";

        // Content sources keyed by settings instance id. Nothing removes entries here, so each id
        // keeps reusing its first source.
        private Dictionary<Guid, ListContentSource> internalWidgetDataList = new Dictionary<Guid, ListContentSource>();
        public WidgetInstance ApplicationItem { get; set; }

        protected override string GetKeyForExtendedProperties(WidgetInstance settingsContainer)
        {
            DebugUtility.Log(InternalWidgetNames.CMS, settingsContainer);
            return string.Format("{0}", (object)settingsContainer.Id);
        }

        protected override ListContentSource GetSubjectWithFilterProperties(WidgetInstance settingsContainer)
        {
            DebugUtility.Log(InternalWidgetNames.CMS, settingsContainer);
            ListContentSource localConstraintContent = null;
            // A cached source takes priority over both constructors below.
            if (internalWidgetDataList.ContainsKey(settingsContainer.Id))
            {
                localConstraintContent = internalWidgetDataList[settingsContainer.Id];
            }
            var widgetInstanceIdValue = DataRowUtility.ConvertToNullableGuid(settingsContainer[TranslationItemDisplayerNames.WidgetInstanceId]);
            // Reached only without a cache hit. The dual source takes both the widget instance id
            // and the translation id from the settings.
            if (widgetInstanceIdValue.HasValue && localConstraintContent == null)
            {
                localConstraintContent = new DualContentFromWidgetInstance(DataRowUtility.ConvertToGuid(settingsContainer[TranslationItemDisplayerNames.WidgetInstanceId]), DataRowUtility.ConvertToGuid(settingsContainer[TranslationItemDisplayerNames.TranslationId]));
            }
            if (localConstraintContent == null)
            {
                localConstraintContent = new ContentFromWidgetInstance(settingsContainer, DataRowUtility.ConvertToNullableGuid(settingsContainer[CmsNames.DataTableId]), false);
            }
            // Sources that implement IValueExchangeHandler receive the current settings on every
            // call, cached ones included.
            var dataHelper = localConstraintContent as IValueExchangeHandler;
            if (dataHelper != null)
            {
                dataHelper.ApplicationItem = settingsContainer;
            }
            // For a cached entry this rewrites the same value; for a new one it stores it.
            internalWidgetDataList[settingsContainer.Id] = localConstraintContent;
            return localConstraintContent;
        }
    }
}
