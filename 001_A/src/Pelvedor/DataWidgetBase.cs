using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;

namespace Pelvedor
{
    /// <summary>
    /// A base class supporting IDataSource flows.
    /// </summary>
    internal class DataWidgetBase<TObject> : WidgetBase, ISupportsDataTask, ISupportsRefresh
    {
        private Collection<SortExpression<TObject>> sortExpressions;
        private DataSourceUpdateCompletedEventHandler dataSourceUpdateCompletedHandler;
        private IList<TObject> ds;

        protected IDataSource bjl;
        /// <summary>
        /// Guards the sort expressions, filtering, grouping and reads of Data across the background
        /// thread started by AutoAssignDataSourceAsync.
        /// </summary>
        protected volatile object syncRoot = new object();

        public DataWidgetBase(int layout, int root)
            : base(layout, root)
        {
            sortExpressions = new Collection<SortExpression<TObject>>();
        }

        public DataWidgetBase(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public DataWidgetBase()
        {
        }

        public override void OnDestroyView()
        {
            // Detaches this widget's handlers so the data source stops calling into a destroyed
            // view. Passing null is enough, since unwiring never uses the resolver.
            UnwireDataSourceEvents<TObject>(null);
            base.OnDestroyView();
        }

        /// <summary>
        /// A list of filtered and sorted datasource results.
        /// </summary>
        public IList<TObject> Data
        {
            get
            {
                lock (syncRoot)
                {
                    return ds;
                }
            }
        }

        /// <summary>
        /// Helper to retrieve the active DataConnector of the type of the datasource defined in the markup.
        /// </summary>
        protected DataConnector<IDataSource> ActiveDataConnector
        {
            get
            {
                var activeDataConnector = DataConnectors.FindDataConnectorInstance<IDataSource>(ApplicationItem.Widget, ApplicationItem);

                if (activeDataConnector == null)
                {
                    Log.Debug("This application does not have an active data connector");
                    // Callers get null when no connector matches and must check for it.
                    return null;
                }

                return activeDataConnector;
            }
        }

        /// <summary>
        /// Gets or sets an expression used to filter the result.
        /// </summary>
        /// <value>The filter.</value>
        internal Func<TObject, bool> FilterExpression
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets an expression used with a LINQ-type GroupBy clause on a selector.
        /// </summary>
        internal Func<TObject, string> GroupByExpression
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the sort expressions.
        /// </summary>
        internal Collection<SortExpression<TObject>> SortExpressions
        {
            get
            {
                return sortExpressions;
            }
        }

        /// <summary>
        /// Occurs when the datasource has been initialized.
        /// </summary>
        protected event EventHandler<EventArgs> OnDataTaskInitialized;

        /// <summary>
        /// Occurs when the widget has started parsing data from the datasource.
        /// </summary>
        protected event EventHandler<EventArgs> OnDataTaskStarted;

        /// <summary>
        /// Occurs when the widget has completed parsing data from the datasource.
        /// </summary>
        protected event EventHandler<EventArgs> OnDataTaskCompleted;

        /// <summary>
        /// Occurs when the widget has failed to retrieve data from the datasource.
        /// </summary>
        protected event EventHandler<EventArgs> OnDataTaskFailed;

        /// <summary>
        /// Occurs when the widget has started parsing data from the datasource.
        /// </summary>
        protected event EventHandler<EventArgs> OnDataSourceDidStartParsing;

        /// <summary>
        /// Occurs when the datasource has started the update process to retrieve new data.
        /// </summary>
        protected event EventHandler<EventArgs> OnDataSourceDidStartUpdating;

        /// <summary>
        /// Occurs when the datasource has completed the update process.
        /// </summary>
        protected event EventHandler<EventArgs> OnDataSourceUpdateCompleted;

        /// <summary>
        /// Occurs when the datasource has encountered an exception while updating the data.
        /// </summary>
        protected event EventHandler<UnhandledExceptionEventArgs> OnDataSourceUpdateFailed;

        /// <summary>
        /// Applies a filter to be used when assigning the datasource.
        /// </summary>
        /// <param name="input">Datasource to filter.</param>
        /// <returns>List of results with the filter.</returns>
        protected virtual IList<TObject> ApplyFilter(IEnumerable<TObject> input)
        {
            Arg.NotNull("input", input);

            // Read once so that a concurrent assignment can't swap the filter between the null
            // check and its use.
            var expression = FilterExpression;

            if (expression == null)
            {
                // Copied even without a filter, so the caller always gets a new list.
                return input.ToList();
            }

            lock (syncRoot)
            {
                input = input.Where(expression).ToList();
            }

            return input.ToList();
        }

        /// <summary>
        /// Applies a sort expression to be used when assigning the datasource.
        /// Method adds thread safe locking to avoid IndexOutOfRange exceptions encountered when the SortExpressions list is changed.
        /// </summary>
        /// <param name="input">Datasource to sort.</param>
        /// <returns>List of results with the filter.</returns>
        protected virtual IList<TObject> ApplySort(IEnumerable<TObject> input)
        {
            Arg.NotNull("input", input);

            lock (syncRoot)
            {
                // With no sort expressions, the input order is kept as is.
                if (SortExpressions.Count > 0)
                {
                    input = ApplySortExpressions(input).ToList();
                }
            }

            return input.ToList();
        }

        /// <summary>
        /// Determines the Individual DataSource Response Type and automatically assigns the DataSource based on the DataSource type.
        /// </summary>
        /// <typeparam name="TResult">The response type for the DataSource object.</typeparam>
        /// <param name="resolveDataSource">When provided the Result of the Typed result defined, this method will be invoked to parse the data.</param>
        /// <param name="forceRefresh">Bypass any caching policy and update.</param>
        /// <returns>Task to support async method.</returns>
        protected virtual Task AutoAssignDataSourceAsync<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null, bool forceRefresh = false)
        {
            // Exceptions are logged and not rethrown, so the returned task completes normally even
            // when assignment failed.
            return Task.Run(() => {
                try
                {
                    AutoAssignDataSource(resolveDataSource, forceRefresh);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            });
        }

        /// <summary>
        /// AutoAssignDataSourceAsync for data sources whose data is already a list of TObject (no resolver).
        /// </summary>
        protected Task AutoAssignDataSourceAsync(bool forceRefresh = false)
        {
            return AutoAssignDataSourceAsync<object>(null, forceRefresh);
        }

        /// <summary>
        /// Determines the Individual DataSource Response Type and automatically assigns the DataSource based on the DataSource type.
        /// </summary>
        /// <typeparam name="TResult">The response type for the DataSource object.</typeparam>
        /// <param name="resolveDataSource">Optional. If this Optional argument is provided the Result of the Typed result defined, this method will be invoked to parse the data.</param>
        /// <param name="forceRefresh">Bypass any caching policy and update.</param>
        protected virtual void AutoAssignDataSource<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null, bool forceRefresh = false)
        {
            // Hook Data Task General Initialization
            DataTaskInitialized();

            bjl = FindDataSource<IDataSource>();

            // On failure only OnDataTaskFailed is raised. No handlers are wired, no update starts,
            // and bjl stays null, so RefreshData then does nothing.
            if (bjl == null)
            {
                Log.Error("Couldn't find datasource for widget '{0}' with datasource '{1}'", ApplicationItem.Widget, this["datasource"]);

                // Notify of Failure
                DataTaskFailed();
                return;
            }

            // Unwire before wiring so that repeated calls don't attach the handlers twice.
            // Removing a handler that isn't attached is a no-op for C# events.
            UnwireDataSourceEvents<TResult>(resolveDataSource);

            WireDataSourceEvents<TResult>(resolveDataSource);

            // Subclasses attach their handlers here, before DataTaskStarted fires, so they also
            // receive the started event.
            HookCustomHandlers();

            // Start Data Task
            DataTaskStarted();

            // Update
            bjl.Update(forceRefresh);

            // Protection case if the datasource already has an existing DataObject when the widget got called upon. 
            if (bjl.DataObject != null)
            {
                // Covers data that was already present when the widget was bound. Passing false
                // parses and assigns it without raising OnDataSourceUpdateCompleted.
                DataSourceUpdateCompleted<TResult>(resolveDataSource, false);
            }
        }

        /// <summary>
        /// Applies the given filter and/or sort expressions on the result and assigns it to the Data property.
        /// </summary>
        /// <param name="result">List result of an update on the datasource.</param>
        protected virtual void HandleResult(IList<TObject> result)
        {
            Arg.NotNull("result", result);

            // Filter runs before sort, so only the items that pass the filter get sorted.
            result = ApplyFilter(result);
            result = ApplySort(result);

            SetDataSource(result);

            DataTaskCompleted();
        }

        /// <summary>
        /// Groups the result by the GroupByExpression, or returns null when none is set.
        /// </summary>
        protected virtual IEnumerable<IGrouping<string, TObject>> ApplyGroupBy(IList<TObject> result)
        {
            var expression = GroupByExpression;

            // Checked before the argument, so with no GroupByExpression even a null result returns
            // null without throwing.
            if (expression == null)
                return null;

            Arg.NotNull("result", result);

            IEnumerable<IGrouping<string, TObject>> groupedResult;
            lock (syncRoot)
            {
                // GroupBy is deferred, so the grouping runs when the caller enumerates it, outside
                // this lock.
                groupedResult = result.GroupBy<TObject, string>(expression);
            }
            
            return groupedResult;
        }

        /// <summary>
        /// Optional method to override to wire up custom handlers to the DataTask Events.
        /// </summary>
        protected virtual void HookCustomHandlers()
        {
        }

        protected virtual void SetDataSource(ICollection<TObject> data)
        {
            if (data == null)
            {
                ds = null;
            }
            else
            {
                // Stores a copy, so later changes to the passed collection don't reach Data.
                ds = data.ToList();
            }
        }

        private IOrderedEnumerable<TObject> ApplySortExpressions(IEnumerable<TObject> input)
        {
            Arg.NotNull("input", input);

            IOrderedEnumerable<TObject> sortAppliedData = null;
            lock (syncRoot)
            {
                // The first expression orders the raw input. Each later one is applied to the
                // already ordered result with the flag set, so the order of SortExpressions
                // decides which expression applies first.
                for (int i = 0; i < SortExpressions.Count; i++)
                {
                    if (sortAppliedData == null)
                    {
                        sortAppliedData = SortExpressions[i].Apply(input);
                    }
                    else
                    {
                        sortAppliedData = SortExpressions[i].Apply(sortAppliedData, true);
                    }
                }
            }
            // This is null when there are no expressions. ApplySort only calls it when Count > 0.
            return sortAppliedData;
        }

        /// <summary>
        /// Inline method to unwire events
        /// </summary>
        /// <param name="resolveDataSource"></param>
        protected void UnwireDataSourceEvents<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null)
        {
            lock (cleanupLock)
            {
                if (bjl != null)
                {
                    bjl.DidStartParsing -= DataSourceDidStartParsing;
                    bjl.DidStartUpdating -= DataSourceDidStartUpdating;
                    bjl.UpdateFailed -= DataSourceUpdateFailed;
                    if (dataSourceUpdateCompletedHandler != null)
                        bjl.UpdateCompleted -= dataSourceUpdateCompletedHandler;
                }
            }
        }

        /// <summary>
        /// Inline method to wire up events
        /// </summary>
        /// <param name="resolveDataSource"></param>
        protected void WireDataSourceEvents<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null)
        {
            lock (cleanupLock)
            {
                if (bjl != null)
                {
                    if (dataSourceUpdateCompletedHandler == null)
                        dataSourceUpdateCompletedHandler = () => DataSourceUpdateCompleted(resolveDataSource);
                    bjl.DidStartParsing += DataSourceDidStartParsing;
                    bjl.DidStartUpdating += DataSourceDidStartUpdating;
                    bjl.UpdateCompleted += dataSourceUpdateCompletedHandler;
                    bjl.UpdateFailed += DataSourceUpdateFailed;
                }
            }
        }

        internal DataWidgetBase<TObject> AddSortExpression(SortExpression<TObject> expression)
        {
            Arg.NotNull("expression", expression);

            lock (syncRoot)
            {
                SortExpressions.Add(expression);
            }

            return this;
        }

        internal DataWidgetBase<TObject> AddSortExpression(Func<TObject, object> expression)
        {
            Arg.NotNull("expression", expression);

            lock (syncRoot)
            {
                SortExpressions.Add(new SortExpression<TObject>(expression));
            }

            return this;
        }

        protected override void Initialize()
        {
            // Resets the sort list and drops any expressions added before initialization. The
            // parameterless and JNI constructors never create the collection, so for them this is
            // where it first exists.
            sortExpressions = new System.Collections.ObjectModel.Collection<SortExpression<TObject>>();

            base.Initialize();
        }

        private void DataSourceDidStartParsing()
        {
            // The delegate is copied to a local so that the null check and the call use the same
            // delegate even if a subscriber detaches in between.
            var handler = OnDataSourceDidStartParsing;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void DataSourceDidStartUpdating()
        {
            var handler = OnDataSourceDidStartUpdating;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void DataSourceUpdateCompleted<TResult>(ResolveDataSource<TResult, TObject> resolveDataSource = null, bool triggerCompletedEvent = true)
        {
            if (triggerCompletedEvent)
            {
                var handler = OnDataSourceUpdateCompleted;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }

            // bjl can be null here when the widget was detached while an update was in flight.
            if (bjl == null)
            {
                Log.Info("Datasource is no longer available when attempting to handle the update completed event.");
            }
            else
            {
                IList<TObject> resultResponse = null;

                // A plain list result is tried first. The typed resolver is used only when one was
                // given and DataObject isn't null.
                if (bjl.TryParseDataAsList<TObject>(out resultResponse))
                {
                    HandleResult(resultResponse);
                }
                else if (resolveDataSource != null && bjl.DataObject != null)
                {
                    TResult response = default(TResult);
                    try 
                    {
                        // If the cast fails, the failure is logged and the method returns without
                        // assigning data or raising OnDataTaskFailed.
                        response = (TResult) bjl.DataObject;
                    } catch 
                    { 
                        Log.Warning("Unable to cast the dataobject to type of: '{0}'.", typeof(TResult).FullName);
                        return;
                    }

                    HandleResult(resolveDataSource(response));
                } 
                else 
                {
                    Log.Warning("Unable to process the result while assigning the datasource.");
                    DataTaskFailed();
                }
            }
        }

        private void DataSourceUpdateFailed(Object exception)
        {
            var handler = OnDataSourceUpdateFailed;

            if (handler != null) 
            {
                handler(this, new UnhandledExceptionEventArgs(exception, false));
            }

            // An update failure raises OnDataSourceUpdateFailed and calls the subclass hook, but
            // does not raise OnDataTaskFailed.
            HandleDataTaskFailed();
        }

        public void DataTaskInitialized()
        {
            var handler = OnDataTaskInitialized;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void DataTaskStarted()
        {
            var handler = OnDataTaskStarted;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void DataTaskCompleted()
        {
            var handler = OnDataTaskCompleted;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // The subclass hook runs after the event subscribers have been notified.
            HandleDataTaskCompleted();
        }

        internal virtual void HandleDataTaskCompleted()
        {
        }

        internal virtual void HandleDataTaskFailed()
        {
        }

        public void DataTaskFailed()
        {
            var handler = OnDataTaskFailed;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public virtual void RefreshData() 
        {
            // There is nothing to refresh until AutoAssignDataSource has found a source. The true
            // argument bypasses caching.
            if (bjl == null)
                return;
            bjl.Update(true);
        }
        public virtual void RebindData() 
        {
        }
    }
}
