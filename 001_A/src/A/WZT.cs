using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace A
{
    /// <summary>
    /// This one contains a very simple dataset structure.
    /// </summary>
    internal sealed class WZT : IDisposable
    {
        /// <summary>
        /// Gets or sets the name of the function to execute.
        /// <para>This is required in a dataset.</para>
        /// </summary>
        /// <value>The name of the function.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [got an error].
        /// </summary>
        /// <value><c>true</c> if [got an error]; otherwise, <c>false</c>.</value>
        public bool GotError { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public Dictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// Gets or sets the timeout for this dataset.
        /// </summary>
        /// <value>The timout for the dataset.</value>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public DataSet Data { get; set; }
        public Action<DataSet> G;

        public Func<Stream, DataSet> J;

        public Action<Exception> T;


        /// <summary>
        /// Initializes a new instance of the <see cref="WZT" /> class.
        /// </summary>
        public WZT(string name, Action<DataSet> onData = null, Func<Stream, DataSet> reader = null, Action<Exception> onError = null)
        {
            // The parameter is named name even though the exception is also thrown for an empty
            // name.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            this.Name = name;
            this.J = reader;
            this.T = onError;
            this.G = onData;
            this.Parameters = null;
            this.GotError = false;
            this.Timeout = TimeSpan.Zero;
        }
        /// <summary>
        /// Gets or sets the <see cref="System.Object" /> with the specified name.
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public object this[string name]
        {
            get
            {
                if (this.Parameters == null || !this.Parameters.ContainsKey(name))
                {
                    return null;
                }

                return this.Parameters[name];
            }
            set
            {
                // The reserved column name that carries the function name cannot be set as a
                // parameter.
                if (name.Equals(BWU.J(265931), StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApplicationException(BWU.J(265952));
                }

                if (this.Parameters == null)
                {
                    // Parameter names are case-insensitive, which matters because
                    // CreateFunctionTable lowercases them into column names.
                    this.Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                }

                // Assigning null removes the parameter, so every stored value is non-null;
                // CreateFunctionTable depends on this for GetType.
                if (value == null)
                {
                    if (this.Parameters.ContainsKey(name))
                    {
                        var removed = this.Parameters.Remove(name);
                        return;
                    }

                    return;
                }

                this.Parameters[name] = value;
            }
        }
        ~WZT()
        {
            // The finalizer passes false, so the DataSet is only released through Dispose.
            this.H(false);
        }
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.H(true);
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        public void H(bool disposing = true)
        {
            if (disposing)
            {
                if (this.Data != null)
                {
                    this.Data.Dispose();
                    this.Data = null;
                }
            }
        }
        /// <summary>
        /// Adds the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns></returns>
        public WZT H(string propertyName, object propertyValue)
        {
            this[propertyName] = propertyValue;
            return this;
        }
        /// <summary>
        /// Adds the table.
        /// </summary>
        /// <param name="dataSet">The data set holding the table.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public WZT H(DataSet dataSet, string tableName)
        {
            if (dataSet != null)
            {
                if (dataSet.Tables.Contains(tableName))
                {
                    return this.H(dataSet.Tables[tableName]);
                }
            }

            return this;
        }
        /// <summary>
        /// Adds the table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <returns></returns>
        public WZT H(DataTable table)
        {
            // A table that already belongs to Data is left where it is.
            DataSet owner = table != null ? table.DataSet : null;
            if (owner == this.Data && this.Data != null)
            {
                return this;
            }

            if (table != null)
            {
                if (this.Data == null)
                {
                    this.Data = new DataSet();
                }

                if (owner != null)
                {
                    // A DataTable can belong to only one DataSet, so it must be detached from its
                    // old owner before it is added here.
                    owner.Tables.Remove(table);
                }

                // A table with the same name is replaced, which is what lets a repeated write swap
                // in a fresh function table.
                if (this.Data.Tables.Contains(table.TableName))
                {
                    this.Data.Tables.Remove(table.TableName);
                }

                this.Data.Tables.Add(table);
            }

            return this;
        }
        DataTable CreateFunctionTable()
        {
            DataTable table = new DataTable(BWU.J(266049));

            table.Columns.Add(new DataColumn(BWU.J(265931), typeof(string)));
            if (this.Parameters != null)
            {
                // One column per parameter, typed by the runtime type of the current value; values
                // are never null, as the indexer setter removes them.
                var columnsAdded = this.Parameters.All(pair =>
                {
                    table.Columns.Add(new DataColumn(pair.Key.ToLowerInvariant(), pair.Value.GetType()));
                    return true;
                });
            }

            DataRow row = table.NewRow();
            row[BWU.J(265931)] = this.Name;

            if (this.Parameters != null)
            {
                var valuesSet = this.Parameters.All(pair =>
                {
                    row[pair.Key.ToLowerInvariant()] = pair.Value;
                    return true;
                });
            }

            table.Rows.Add(row);
            return table;
        }
        /// <summary>
        /// Writes the dataset to the given stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        public WZT H(System.IO.Stream stream)
        {
            // The data callback runs first, so it sees Data as it was before the function table is
            // added.
            if (this.G != null)
            {
                this.G(this.Data);
            }

            // The function table is added or replaced on every call, so writing twice never holds
            // two of them.
            var added = this.H(this.CreateFunctionTable());

            global::MitaDex.DataStreamConverter.DataTableToStream(this.Data, stream, true);
            return this;
        }
        /// <summary>
        /// Loads the dataset from the given stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public DataSet apm(System.IO.Stream stream)
        {
            var dataSet = new DataSet();
            try
            {
                // On failure the partly filled set is disposed and null is returned, so callers
                // must check for null.
                global::MitaDex.DataStreamConverter.StreamToDataTable(stream, dataSet);
            }
            catch (Exception ex)
            {
                PET logged = PET.V(BWU.J(266070), ex.Message);
                dataSet.Dispose();
                dataSet = null;
            }
            return dataSet;
        }
        /// <summary>
        /// Handles the error.
        /// </summary>
        /// <param name="error">The error.</param>
        public void H(Exception error)
        {
            // The flag is set before the callback runs, so it stays true even when the handler
            // itself throws.
            this.GotError = true;
            try
            {
                if (this.T != null)
                {
                    this.T(error);
                }
            }
            catch (Exception ex)
            {
                // An exception from the error handler is logged and swallowed.
                PET logged = PET.TJ(BWU.J(266185), ex.Message);
            }
        }
    }
}
