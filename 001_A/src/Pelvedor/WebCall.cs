using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using MitaDex;

namespace Pelvedor
{
    /// <summary>
    /// This object is used by the datahandler(and the user continuation function) to send 'web servercalls'. 
    /// It trys to encapsulate the raw data that is communicated with the server and any errors that might happen in the process.
    /// It also provides helper functions to ease the sending of data to the server.
    /// </summary>
    internal class WebCall : IDisposable
    {
        /// <summary>
        /// Get/Sets the name of the property to the provided value. 
        /// When the key(-case)insensitive is already set, the data is overriden.
        /// When the value is null, the property is removed from the collection.
        ///  
        /// The 'methodname' key is used internally, and is always set. 
        /// Giving it a value will throw an exception.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            get
            {
                // A missing key gives null, the same as a key set to null, since null values are
                // never stored.
                if (Parameters == null || !Parameters.ContainsKey(key)) { return null; }
                return Parameters[key];
            }
            set
            {
                // "methodname" is reserved because BuildParameterTable always writes Name into
                // that column.
                if (key.Equals("methodname", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApplicationException("Methodname is used internally and cannot be set.");
                }
                if (this.Parameters == null)
                {
                    // Keys are case-insensitive, so "Id" and "id" overwrite each other. This
                    // matches the lower-cased column names in BuildParameterTable.
                    this.Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                }
                if (value == null)
                {
                    if (Parameters.ContainsKey(key))
                    {
                        Parameters.Remove(key);
                    }
                }
                else
                {
                    Parameters[key] = value;
                }
            }
        }
        /// <summary>
        /// This collection is used to add additional custom parameters to this call.
        /// All parameters will be available on the server as local variables.
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; }
        /// <summary>
        /// The timeout used by the webrequest
        /// When not set, the value is determined by the frontend.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Contains the name of the method to call on the server(fe. Select, trackappsession etc.) and determines how the parameters are packaged and processed.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Determines whether a specific server action was succesful.
        /// </summary>
        public bool GotError { get; set; }
        /// <summary>
        /// During the "sending/process/receiving", this datatable holds all the parameters and rows send and received by the app
        /// </summary>
        public DataSet Data { get; set; }
        /// <summary>
        /// Only called during write operations, when it's set. Can be set usefull in Response blocks.
        /// </summary>
        public Action<DataSet> FillData;
        /// <summary>
        /// Allows for custom packaging of the data send/received over the stream. its a typical NonUI execution block. 
        /// </summary>
        public Func<Stream, DataSet> ProcessData;
        /// <summary>
        /// Error handlec called from the process data section
        /// </summary>
        public Action<System.Exception> HandleError;

        /// <summary>
        /// Initializes a webcall with a given name and the (optional) filling/processing/handling methods.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="fillRequest"></param>
        /// <param name="processReply"></param>
        /// <param name="handleError"></param>
        public WebCall(string name, Action<DataSet> fillRequest = null, Func<Stream, DataSet> processReply = null, Action<System.Exception> handleError = null)
        {
            // The argument passed here is name, which is null or empty, instead of the parameter
            // name.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(name);
            this.Name = name;
            this.ProcessData = processReply;
            this.HandleError = handleError;
            this.FillData = fillRequest;
            this.Parameters = null;
            this.GotError = false;
            // TimeSpan.Zero means no timeout is set here, and the frontend decides.
            this.Timeout = TimeSpan.Zero;
        }

        /// <summary>
        /// Disposes the data
        /// </summary>
        ~WebCall()
        {
            // Only managed data is released when disposing is true, so the finalizer does nothing.
            Dispose(false);
        }

        /// <summary>
        /// Disposes the data
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the data
        /// </summary>
        public void Dispose(bool disposing = true)
        {
            if (disposing)
            {
                if (Data != null)
                {
                    Data.Dispose();
                    Data = null;
                }
            }
        }

        /// <summary>
        /// A fluent version of the this[] indexer.
        /// Sets/removed a property.
        /// Based on the value is null/has a value it's removed/set. Values are not checked for differences, 
        /// since parameters are overriden in all cases where they are read by the server
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public WebCall AddParameter(string key, object value)
        {
            this[key] = value;
            return this;
        }

        /// <summary>
        /// Adds the named table of the provided dataset to the call, when it exists.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        public WebCall AddDataTable(DataSet src, string tablename)
        {
            if (src != null && src.Tables.Contains(tablename)) return AddDataTable(src.Tables[tablename]);
            return this;
        }

        /// <summary>
        /// Ensures that a datatable is added to the call. The table is moved from its current dataset,
        /// and replaces a table with the same name.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public WebCall AddDataTable(DataTable table)
        {
            var tableds = table?.DataSet;
            // A table that is already in Data is left alone. Otherwise it is taken out of its own
            // DataSet, because a DataTable can belong to only one DataSet.
            if (tableds == Data && Data != null) return this;
            if (table != null)
            {
                if (Data == null) Data = new DataSet();
                if (tableds != null)
                {
                    tableds.Tables.Remove(table);
                }
                // A table with the same name is replaced. This is how each WriteTo swaps in a
                // fresh "Parameters" table.
                if (Data.Tables.Contains(table.TableName))
                {
                    Data.Tables.Remove(table.TableName);
                }
                Data.Tables.Add(table);
            }
            return this;
        }

        /// <summary>
        /// Builds a dataset foro the requested key/value pairs.
        /// </summary>
        /// <returns></returns>
        private DataTable BuildParameterTable()
        {
            // This builds one row with a "methodname" column plus one column per parameter, named
            // in lower case and typed by the value's runtime type.
            var parameterSet = new DataTable("Parameters");
            parameterSet.Columns.Add(new DataColumn("methodname", typeof(string)));
            if (Parameters != null)
            {
                // All() is used only to loop, and the lambda always returns true. Values are never
                // null, because the indexer removes null entries.
                Parameters.All(kvp =>
                {
                    parameterSet.Columns.Add(new DataColumn(kvp.Key.ToLowerInvariant(), kvp.Value.GetType()));
                    return true;
                });
            }
            var r = parameterSet.NewRow();
            r["methodname"] = Name;
            if (Parameters != null)
            {
                Parameters.All(kvp =>
                {
                    r[kvp.Key.ToLowerInvariant()] = kvp.Value;
                    return true;
                });
            }
            parameterSet.Rows.Add(r);
            return parameterSet;
        }

        /// <summary>
        /// Used to write the content of the object to the provided stream.
        /// The object does not rely on one datarow, to be able to send datarelated messages to the server.
        /// Use TableHelper for utility functions regarding datatables.
        /// </summary>
        /// <param name="stream"></param>
        public WebCall WriteTo(Stream stream)
        {
            // FillData runs first, before the parameter table is added, and receives Data as it
            // is. Data is null if no table has been added yet.
            if (FillData != null) FillData(Data);
            // The parameter table goes in last, so it replaces any "Parameters" table that
            // FillData added.
            AddDataTable(BuildParameterTable());
            DataStreamConverter.DataTableToStream(Data, stream, true);
            return this;
        }

        /// <summary>
        /// Converts a reply stream from the server into a dataset.
        /// Returns null when the reply could not be processed.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public DataSet ProcessReply(Stream stream)
        {
            var ds = new DataSet();
            try
            {
                // A reply that cannot be read returns null rather than throwing. The log message
                // suggests such replies can be non-dataset content, such as a firewall page.
                DataStreamConverter.StreamToDataTable(stream, ds);
                return ds;
            }
            catch (Exception ex)
            {
                Log.Error("Could not process reply(no dataset, but firewall?): '{0}'", ex.Message);
                ds.Dispose();
                ds = null;
            }
            return ds;
        }

        /// <summary>
        /// Marks the call as failed and passes the error to the error handler.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public void ProcessServerError(Exception error)
        {
            GotError = true;
            try
            {
                // Exceptions thrown by the handler are logged and swallowed, so GotError is still
                // set and the caller continues.
                if (HandleError != null) HandleError(error);
            }
            catch(Exception PIE)
            {
                Log.Info("Error in process server error: '{0}'", PIE.Message);
            }
        }
    }
}
