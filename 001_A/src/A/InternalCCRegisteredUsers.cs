/*
 * Provides the registered-users list for a collection, filtered by the current view's id. Extended
 * properties are cached per settings instance id, and no list is created while there is no current
 * view.
 */
using Pelvedor;


namespace A
{
    [InternalRpcContentHandler("InternalCCRegisteredUsers")]
    internal sealed class InternalCCRegisteredUsers : AdaptedInternalWidgetBase<ListContentSource>, IValueExchangeHandler
    {
        public WidgetInstance ApplicationItem { get; set; }

        protected override string GetKeyForExtendedProperties(WidgetInstance settingsContainer) => $"{settingsContainer.Id}";

        protected override ListContentSource GetSubjectWithFilterProperties(WidgetInstance settingsContainer)
        {
            if (QGIModuleHandler.GetInstanceAndThenResolve<ViewManagerHandler>().CurrentView == null)
            {
                return null;
            }
            return new UnflexibleCmsListContent(GetApplicationFilter, "RegisteredUsers", $"CollectionId = {settingsContainer.ParentId.Value}", true);
        }

        /// <summary>
        /// Requires ParentId on ApplicationItem. It returns the current view id as text, or an
        /// empty string when ParentId is missing.
        /// </summary>
        private string GetApplicationFilter()
        {
            if (!ApplicationItem.ParentId.HasValue)
            {
                Logger.Error("Unable to construct address filter");
                return string.Empty;
            }
            var viewHandler = QGIModuleHandler.GetInstanceAndThenResolve<ViewManagerHandler>();
            return string.Format("{0}", (object)viewHandler.CurrentView.Id);
        }
    }
}
