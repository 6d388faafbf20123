/*
 * Holds a named request with case-insensitive parameters and an owned DataSet of tables, and
 * writes them to a stream. Tables move into Data through the C overloads, and parameters are set
 * through the indexer or C(key, value). C(Stream) runs the beforeWrite callback, adds a one-row
 * table carrying the name and the parameters, and writes Data out. aoo reads a stream into a new
 * DataSet, and C(Exception) records an error and forwards it to the error callback.
 */
using Pelvedor;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using A;


namespace A
{
    internal sealed class KSL : IDisposable
    {
        /// <summary>
        /// The callbacks are optional, and a null or empty name is rejected before any state is
        /// set.
        /// </summary>
        public KSL(string name, Action<DataSet> beforeWrite = null, Func<Stream, DataSet> reader = null, Action<Exception> errorHandler = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(name);
            }
            this.Name = name;
            this.Y = reader;
            this.D = errorHandler;
            this.X = beforeWrite;
            this.Parameters = null;
            this.GotError = false;
            this.Timeout = TimeSpan.Zero;
        }

        public string Name { get; set; }

        public bool GotError { get; set; }

        public Dictionary<string, object> Parameters { get; set; }

        public TimeSpan Timeout { get; set; }

        public DataSet Data { get; set; }

        /// <summary>
        /// Reading a missing key, or reading before any parameter was set, yields null instead of
        /// throwing.
        /// </summary>
        public object this[string key]
        {
            get
            {
                object result;
                if (Parameters == null || !Parameters.ContainsKey(key))
                {
                    result = null;
                }
                else
                {
                    result = Parameters[key];
                }
                return result;
            }
            set
            {
                // This key is refused because C() already uses it as the name column, and a
                // parameter column with the same name would clash with it.
                if (key.Equals(OJK.N(109360), StringComparison.OrdinalIgnoreCase))
                {
                    throw new ApplicationException(OJK.N(109381));
                }
                if (Parameters == null)
                {
                    Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                }
                // Assigning null removes the key, so stored values are never null; C() relies on
                // this when it calls GetType on each value.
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
        /// The finalizer passes false, so it never disposes Data; only Dispose releases it.
        /// </summary>
        ~KSL()
        {
            this.C(false);
        }

        public void Dispose()
        {
            this.C(true);
        }

        public void C(bool disposing = true)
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

        public KSL C(string key, object value)
        {
            this[key] = value;
            return this;
        }

        public KSL C(DataSet source, string tableName)
        {
            if (source != null)
            {
                if (source.Tables.Contains(tableName))
                {
                    return this.C(source.Tables[tableName]);
                }
            }
            return this;
        }

        /// <summary>
        /// Moves the table into Data by detaching it from its current DataSet and replacing any
        /// table in Data that has the same name. A table that already belongs to a non-null Data is
        /// left where it is.
        /// </summary>
        public KSL C(DataTable table)
        {
            DataSet dataSet = table.DataSet;
            KSL result;
            if (dataSet == this.Data)
            {
                if (this.Data != null)
                {
                    result = this;
                    return result;
                }
            }
            if (table != null)
            {
                if (this.Data == null)
                {
                    this.Data = new DataSet();
                }
                if (dataSet != null)
                {
                    dataSet.Tables.Remove(table);
                }
                if (this.Data.Tables.Contains(table.TableName))
                {
                    this.Data.Tables.Remove(table.TableName);
                }
                this.Data.Tables.Add(table);
            }
            result = this;
            return result;
        }

        /// <summary>
        /// Builds the one-row parameter table: a string column holding Name, plus one
        /// lowercase-named column per parameter, typed by the value's runtime type. Example:
        /// parameter Page=2 adds a "page" column of type Int32, and the single row holds Name and
        /// 2.
        /// </summary>
        private DataTable C()
        {
            DataTable table = new DataTable(OJK.N(109478));
            table.Columns.Add(new DataColumn(OJK.N(109360), typeof(string)));
            if (this.Parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in this.Parameters)
                {
                    table.Columns.Add(new DataColumn(parameter.Key.ToLowerInvariant(), parameter.Value.GetType()));
                }
            }
            DataRow row = table.NewRow();
            row[OJK.N(109360)] = this.Name;
            if (this.Parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in this.Parameters)
                {
                    row[parameter.Key.ToLowerInvariant()] = parameter.Value;
                }
            }
            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// The callback sees Data before the parameter table is added. C(table) then replaces any
        /// earlier table of the same name, so repeated writes don't pile up copies.
        /// </summary>
        public KSL C(Stream output)
        {
            if (this.X != null)
            {
                this.X(this.Data);
            }
            KSL result = this.C(this.C());
            global::MitaDex.DataStreamConverter.DataTableToStream(Data, output, true);
            return result;
        }

        /// <summary>
        /// On a read error the message is logged, the partly filled DataSet is disposed and null is
        /// returned, so callers must check for null.
        /// </summary>
        public DataSet aoo(Stream input)
        {
            DataSet dataSet = new DataSet();
            try
            {
                global::MitaDex.DataStreamConverter.StreamToDataTable(input, dataSet);
            }
            catch (Exception ex)
            {
                YK yk = YK.G(OJK.N(109499), new object[]
                {
                    ex.Message
                });
                dataSet.Dispose();
                dataSet = null;
            }
            return dataSet;
        }

        /// <summary>
        /// GotError is set before the callback runs, and an exception thrown by the callback is
        /// logged, not rethrown.
        /// </summary>
        public void C(Exception error)
        {
            this.GotError = true;
            try
            {
                if (this.D != null)
                {
                    this.D(error);
                }
            }
            catch (Exception ex)
            {
                YK yk = YK.QL(OJK.N(109614), new object[]
                {
                    ex.Message
                });
            }
        }

        public Action<DataSet> X;

        public Func<Stream, DataSet> Y;

        public Action<Exception> D;
    }
}
