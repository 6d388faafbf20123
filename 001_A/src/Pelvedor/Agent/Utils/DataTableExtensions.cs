/*
 * Holds the shared configuration for the DataTableExtensions merge code and builds a DataTable
 * from a content list. Settings maps table names to Properties that MergeDataTable consults for
 * keys, skip fields, case sensitivity and column reshaping. Create makes one column per list
 * column, ordered by Order, and fills each row from a matching CMSListContent property or else
 * from the item's own indexer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pelvedor.Agent.Utils
{
	internal static partial class DataTableExtensions
	{
		private static readonly Type[]	NonStringTypes	= new Type[] { typeof(Guid), typeof(Guid?), typeof(double), typeof(double?), typeof(TimeSpan), typeof(TimeSpan?), typeof(string) };
		private static readonly Type[]	ListContentTypes	= new Type[] { typeof(CMSListContent) };
		/// <summary>
		/// This is the key used for any table without a Settings entry, and also when a Properties
		/// entry has a null PrimaryKey, as Sessions does.
		/// </summary>
		internal static	readonly string[]	PrimaryKeyDefault	= new string[] { ReservedColumnNames.ContentId };
		internal static readonly string		DeleteField			= ReservedColumnNames.Delete;

		/// <summary>
		/// CopyWithColumns sets this flag during its merge so that MergeDataTable does not add the
		/// columns it has just removed.
		/// </summary>
		private static bool		mergeColumnsMode = false;

		private const string	LogCategory	= "DataTableExtensions";

		/// <summary>
		/// ToDictionary throws at type initialisation if two entries share a table name.
		/// AnnotationComments has an empty key array, which makes MergeDataTable log a warning and
		/// return 0 for that table.
		/// </summary>
		internal static Dictionary<string, Properties> Settings = new[]
		{
			new Properties(ReservedDataTables.Sessions, new[] { ReservedColumnNames.Device }),
			new Properties(ReservedDataTables.ListContent, Properties.DeleteOnly),
			new Properties(ReservedDataTables.AwsjobActionResult, Properties.DeleteOnly),
			new Properties(ReservedDataTables.ContentDataSource, null, new[] { JsonProperty._SyndicationTypeUID, ReservedColumnNames.ItemId }),
			new Properties(ReservedDataTables.ContentSyndication, null, new[] { JsonProperty._SyndicationTypeUID, ReservedColumnNames.ItemId }),
			new Properties(ReservedDataTables.AwsActionJobStatus, null, new[] { ReservedColumnNames.ContentId, ReservedColumnNames.ItemId }, true)
			{
				MergeColumns	= true
			},
			new Properties(ReservedDataTables.AnnotationComments, null, new string[0]),
		}.ToDictionary(c => c.TableName, c => c);

		/// <summary>
		/// The names are lower case because MergeDataTable compares lowercased column names against
		/// this list. Changes in these columns are still copied but are not logged or counted as
		/// changes.
		/// </summary>
		private static readonly string[]	AlwaysSkipFields	= new string[] { "oid", "created", "updated", "guid", "modified" };

		// create a DataTable out of a content list, using the list's column
		// definitions as data columns and its content items as rows
		internal static DataTable Create(this CMSList list, string tableName = null)
		{
			var dataTable		= new DataTable(tableName ?? string.Format("List_{0}", list.Id));
			foreach (var field in list.Columns.OrderBy(c => c.Order))
			{
				var columnType	= DataTableColumn.ToType(field.DataTypeId);
				// GetUnderlyingType returns null for non-nullable types. A Nullable<T> column is
				// created with T and AllowDBNull instead, because DataColumn does not accept
				// Nullable types.
				var fieldType	= Nullable.GetUnderlyingType(columnType);
				if (fieldType != null)
				{
					dataTable.Columns.Add(new DataColumn(field.Name, fieldType) { AllowDBNull = true });
				}
				else
				{
					dataTable.Columns.Add(field.Name, columnType);
				}
			}

			// Properties are matched to column names ignoring case, so a column named "title"
			// reads a property named Title.
			var notNullProps		= typeof(CMSListContent).GetProperties().ToList();

			foreach (var row in list)
			{
				var newRow			= dataTable.NewRow();
				for (var i = 0; i < dataTable.Columns.Count; i++)
				{
					var column		= dataTable.Columns[i];
					// defensive coding in case the given propeties don't contain the column name
					var field		= notNullProps.FirstOrDefault(k => k.Name.Equals(column.ColumnName, StringComparison.CurrentCultureIgnoreCase));
					if (field != null)
					{
						if (field.CanRead)
						{
							// A null property value is stored as DBNull, because DataRow cells
							// take DBNull rather than null.
							newRow[i] = field.GetValue(row, null) ?? DBNull.Value;
							continue;
						}
					}
					// not found/readable, so use the item's value, or null
					newRow[i] = row[column.ColumnName] ?? DBNull.Value;
				}
				dataTable.Rows.Add(newRow);
			}
			return dataTable;
		}
	}
}
