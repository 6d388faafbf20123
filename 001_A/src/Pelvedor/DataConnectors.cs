using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Creates and maintains instances of data connectors, widgets can request data connector instances
    /// based on their attribute Dataconnector['data connector class name']=ApplicationItem. Invocations of
    /// GetDataSource will either instance new datasource instances or return existing ones which
    /// can be used to get the actual data. 
    /// </summary>
    abstract class DataConnector<T>
    {
        /// <summary>
        /// Keys ignore case, so items whose keys differ only by case share one data source.
        /// </summary>
        Dictionary<string, T> dataSources = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);
        protected abstract T MakeDataSource(ApplicationItem properties);

        public DataConnector()
        {
        }

        /// <summary>
        /// The base returns an empty key, which makes GetDataSource return default; subclasses must
        /// override this for caching to work.
        /// </summary>
        protected virtual string MakeKey(ApplicationItem properties)
        {
            return string.Empty;
        }

        internal T GetDataSource(ApplicationItem properties)
        {
            T source;
            string key;

            // The item is assigned before MakeKey so that implementations reading ApplicationItem
            // see the current one.
            if (this is ISupportsApplicationItem)
                ((ISupportsApplicationItem)this).ApplicationItem = properties;

            try
            {
                key = MakeKey(properties);
            }
            catch (System.Exception ex)
            {
                Log.Warning("Could not create a key from application item for {0}\n{1}", GetType().Name, ex);
                return default(T);
            }

            if (System.String.IsNullOrEmpty(key))
            {
                return default(T);
            }

            // Widgets may ask from two pool threads at once (e.g. OnWidgetStart and OnShow), so the
            // look-up and the add are one step.
            lock (dataSources)
            {
                if (!dataSources.TryGetValue(key, out source))
                {
                    source = MakeDataSource(properties);
                    // A null source is not cached, so the next call for the same key tries to create
                    // it again.
                    if (source != null)
                        dataSources.Add(key, source);
                }
            }

            // While nothing has been cached yet, default is returned even if a source was just
            // made.
            if (dataSources.Count < 1)
            {
                return default(T);
            }

            return source;
        }
    }

    static class DataConnectors
    {
        internal static DataConnector<T> FindDataConnectorInstance<T>(string name, ApplicationItem item)
        {
            if (item == null)
                throw new System.Exception(L.S["No valid applicationitem."]);

            int dataSourceId = -1;
            // A missing or unparsable value makes TryParse set 0, not -1, so only an explicit "-1"
            // fails this check.
            Int32.TryParse(item["datasource"], out dataSourceId);
            if (dataSourceId == -1)
                throw new System.Exception(L.S["Datasource not set."]);

            var dc = FindDataConnectorInstance<T>(name, dataSourceId);

            // Set only when still empty, so a shared connector keeps the first item it received.
            if (dc is ISupportsApplicationItem)
            {
                ISupportsApplicationItem dsItem = dc as ISupportsApplicationItem;
                if (dsItem.ApplicationItem == null)
                    dsItem.ApplicationItem = item;
            }

            // Tell dataconnector about ourselves
            if (dc is ISupportsServiceProvider)
            {
                var serviceItem = dc as ISupportsServiceProvider;
                if (serviceItem.ServiceProvider == null)
                {
                    // The provider is resolved once per connector and kept; a null result leaves
                    // it unset so a later call can try again.
                    var sp = ServiceProvider.FindServiceProviderForApplicationItem(item);
                    if (sp != null)
                        serviceItem.ServiceProvider = sp;
                }
            }
            return dc;
        }

        internal static DataConnector<T> FindDataConnectorInstance<T>(string name, int dataSourceId)
        {
            System.Type connectorType = Widget.FindDataconnector(name, dataSourceId);
            // The cast throws InvalidCastException if the registered connector does not serve type
            // T.
            return (DataConnector<T>)AppData.MitaDex.DreamApp.DataConnectorInstance(connectorType);
        }
        #region GetDataSource

        /// <summary>
        /// Looks up (or creates) an datasource and returns it.
        /// </summary>
        /// <typeparam name="T">Type of what should be returned</typeparam>
        /// <param name="name">name of (classname of) the dataconnector to use</param>
        /// <param name="item">The application item to find the datasource with.</param>
        /// <returns></returns>
        internal static T GetDataSource<T>(string name, ApplicationItem item)
        {
            // An empty connector name gives default without checking the item.
            if (System.String.IsNullOrEmpty(name))
                return default(T);

            DataConnector<T> dc = FindDataConnectorInstance<T>(name, item);
            if (dc == null)
                return default(T);

            return dc.GetDataSource(item);
        }

        /// <summary>
        /// Skips the datasource attribute lookup and the ApplicationItem and ServiceProvider wiring
        /// done by the name-and-item overload.
        /// </summary>
        internal static T GetDataSource<T>(string name, ApplicationItem item, int sourceId)
        {
            DataConnector<T> dc = FindDataConnectorInstance<T>(name, sourceId);
            if (dc == null)
                return default(T);

            return dc.GetDataSource(item);
        }
        #endregion
    }
}
