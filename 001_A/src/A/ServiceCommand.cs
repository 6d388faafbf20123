using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;

namespace A
{
	/// <summary>
	/// Dynamic parameters holder within One Xml-DataTable..
	/// Not too light but very straight forward and neat
	/// </summary>
	internal sealed class ServiceCommand : IDisposable
	{
		/// <summary>
		/// OnSending runs in Write before the command table is added to Data.
		/// </summary>
		public Action<DataSet> OnSending;
		public Func<Stream, DataSet> Reader;
		public Action<Exception> OnError;

		private string name;

		private bool gotError;

		private Dictionary<string, object> parameters;

		private TimeSpan timeout;

		private DataSet data;

		/// <summary>
		/// The dynamic parameters.
		/// Setting null removes the parameter.
		/// </summary>
		public object this[string key]
		{
			get
			{
				if (Parameters == null || !Parameters.ContainsKey(key))
				{
					return null;
				}
				return Parameters[key];
			}
			set
			{
				// "FUNC" is reserved for the function-name column of the command table, in any
				// letter case.
				if (key.Equals("FUNC", StringComparison.OrdinalIgnoreCase))
				{
					throw new ApplicationException("D can't be 'FUNC'");
				}

				if (Parameters == null)
				{
					Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				}

				// Assigning null removes the key, so parameters never hold null values.
				if (value == null)
				{
					if (Parameters.ContainsKey(key))
					{
						bool remove = Parameters.Remove(key);
					}
				} else
				{
					Parameters[key] = value;
				}
			}
		}



		/// <summary>
		/// The new up-dated DataSet ready to be send
		/// </summary>
		public DataSet Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}




		/// <summary>
		/// When the function returned error or the function name was wrong
		/// </summary>
		public bool GotError
		{
			get
			{
				return gotError;
			}
			set
			{
				gotError = value;
			}
		}




		/// <summary>
		/// The function name
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// The dynamic parameters, keyed case-insensitively.
		/// Each one becomes a column of the command table.
		/// </summary>
		public Dictionary<string, object> Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
			}
		}




		/// <summary>
		/// Is the server suppose to wait for any reason?
		/// </summary>
		public TimeSpan Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

		/// <summary>
		/// Create a new command for a service function
		/// </summary>
		/// <param name="name">The function name</param>
		/// <param name="onSending">Called with the data before sending</param>
		/// <param name="reader">Reads the answer</param>
		/// <param name="onError">Called when an error occurs</param>
		public ServiceCommand(string name, Action<DataSet> onSending = null, Func<Stream, DataSet> reader = null, Action<Exception> onError = null)
		{
			if (string.IsNullOrEmpty(name))
			{
				// The name is required and cannot be null or empty.
				throw new ArgumentNullException(name);
			}
			this.Name = name;

			this.Reader = reader;

			this.OnError = onError;

			this.OnSending = onSending;

			this.Parameters = null;
			this.GotError = false;
			this.Timeout = TimeSpan.Zero;
		}

		~ServiceCommand()
		{
			// The finalizer path does not touch Data, because it is a managed object.
			this.Release(false);
		}

		public void Dispose()
		{
			this.Release(true);
		}

		public void Release(bool disposing = true)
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
		/// Set a dynamic parameter
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public ServiceCommand AddParameter(string key, object value)
		{
			this[key] = value;

			return this;
		}








		/// <summary>
		/// This Function will add the named DataTable of the given DataSet to the current command.
		/// </summary>
		public ServiceCommand AddTable(DataSet dataSet, string tableName)
		{
			if (dataSet != null)
			{
				if (dataSet.Tables.Contains(tableName))
				{
					return this.AddTable(dataSet.Tables[tableName]);
				}
			}
			return this;
		}





		/// <summary>
		/// This function will add the new update DataTable to the current command.
		/// Update the DataSet desired table
		/// </summary>
		public ServiceCommand AddTable(DataTable table)
		{
			DataSet dataSet = table != null ? table.DataSet : null;
			// A table already held in Data is left where it is.
			if (dataSet == this.Data)
			{
				if (this.Data != null)
				{
					return this;
				}
			}

			// COPY TABLE
			if (table != null)
			{
				if (this.Data == null)
				{
					this.Data = new DataSet();
				}

				if (dataSet != null)
				{
					// A DataTable can belong to only one DataSet, so it is detached from its owner
					// before it is added.
					dataSet.Tables.Remove(table);
				}

				// A table with the same name is replaced, so each table name occurs once in Data.
				if (this.Data.Tables.Contains(table.TableName))
				{
					this.Data.Tables.Remove(table.TableName);
				}

				this.Data.Tables.Add(table);
			}
			return this;
		}


		/// <summary>
		/// Create the command DataTable
		/// </summary>
		/// <returns></returns>
		private DataTable CreateCommandTable()
		{
			var command = new DataTable("QBL");
			DataRow row;
			// COMMAND
			command.Columns.Add(new DataColumn("FUNC", typeof(System.String)));

			// ADDING Functional TYPES from run-time shared object
			if (this.Parameters != null)
			{
				// Column names are lowercased, so keys that differ only in case collide. The key
				// comparer keeps them unique. Each column type comes from its value, which is
				// never null.
				var columnsAdded = Parameters.All(parameter => { command.Columns.Add(new System.Data.DataColumn(parameter.Key.ToLowerInvariant(), parameter.Value.GetType())); return true; });
			}

			row = command.NewRow();
			row["FUNC"] = this.Name;

			if (this.Parameters != null)
			{
				// All is used only to visit every pair, since the lambda always returns true.
				var valuesSet = Parameters.All(parameter => { row[parameter.Key.ToLowerInvariant()] = parameter.Value; return true; });
			}
			command.Rows.Add(row);

			return command;
		}




		/// <summary>
		/// Put the the DataSet into the server-client-conversation
		/// Before that, we call the optional Function OnSending(Data)
		/// </summary>
		public ServiceCommand Write(Stream stream)
		{
			if (OnSending != null)
			{
				OnSending(Data);
			}

			// Each Write replaces the previous "QBL" table in Data.
			AddTable(CreateCommandTable());
			global::MitaDex.DataStreamConverter.DataTableToStream(Data, stream, true);

			return this;
		}

		/// <summary>
		/// Convert XML to DataSet
		/// </summary>
		public DataSet Read(Stream stream)
		{
			DataSet result = new DataSet();

			try
			{
				// On a read failure the partial DataSet is disposed and null is returned.
				global::MitaDex.DataStreamConverter.StreamToDataTable(stream, result);
			} catch (Exception exception)
			{
				IIL.D("QBL.E_XWSTR ERR: {0}", new object[] { exception.Message });
				result.Dispose();
				result = null;
			}
			return result;
		}

		/// <summary>
		/// When we Got an Error 
		/// </summary>
		/// <param name="exception"></param>
		public void SetError(Exception exception)
		{
			// The flag is set before the callback runs, and an exception thrown by the callback is
			// logged, not rethrown.
			GotError = true;

			try
			{
				if (this.OnError != null)
				{
					this.OnError(exception);
				}
			} catch (Exception callbackException)
			{
				IIL.R("QBL EXC: {0}", new object[] { callbackException.Message });
			}
		}
	}
}
